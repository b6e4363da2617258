/*
 * Shows one scheduled transfer's amount, accounts, date and description, and offers edit and
 * cancel for it. The host sets the three callbacks and scheduledTransfer before the view is built.
 * OnCreateView finds the views, wires the buttons and calls LoadScheduledTransfer. A transfer that
 * is not editable gets only an alert button that explains why. Cancelling asks for confirmation.
 * DeleteTransfer then calls TransactionManager.CancelTransfer on a worker thread, reloads the
 * host's list and closes this screen.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Biometric;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using DataAccess;
using DeviceBanking.DTO;
using Google.Android.Material.TextField;
using Google.Android.Material.TextField.Filled;
using System;
using System.Threading.Tasks;
using static Android.Icu.Text.Transliterator;
using Color = Android.Graphics.Color;

namespace AndroidMobileBanking
{
    public class ScheduledTransferReviewFragment : AndroidX.Fragment.App.Fragment
    {
        public Action GoBack { get; set; }
        public Action RefreshTransfers { get; set; }
        public Action<ScheduledTransfer> EditScheduledTransfer { get; set; }
        /// <summary>
        /// Must be set before the view is created, since OnCreateView passes it to
        /// LoadScheduledTransfer. A null value throws there.
        /// </summary>
        public ScheduledTransfer scheduledTransfer { get; set; }

        ProgressBar progressBar { get; set; }
        TextView amountTextView { get; set; }
        TextView fromTextView { get; set; }
        TextView toTextView { get; set; }
        TextView dateTextView { get; set; }
        TextView descriptionTextView { get; set; }

        ImageButton editButton { get; set; }
        ImageButton alertButton { get; set; }
        ImageButton cancelButton { get; set; }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.ScheduledTransferReviewLayout, container, false);
            view.SetBackgroundColor(Colors.ScreenBackgroundColor);

            RelativeLayout headerLayout = view.FindViewById<RelativeLayout>(Resource.Id.headerLayout);
            headerLayout.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));

            TextView headerText = view.FindViewById<TextView>(Resource.Id.headerText);
            headerText.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));

            ImageButton backButton = view.FindViewById<ImageButton>(Resource.Id.backButton);
            backButton.Click += (sender, e) =>
            {
                GoBack();
            };

            // bool.Parse accepts only "true" or "false", in any case, and throws FormatException
            // for any other text.
            if (bool.Parse(Settings.Instance.HeaderIconsLight))
            {
                backButton.SetImageResource(Resource.Drawable.back_arrow);
            }
            else
            {
                backButton.SetImageResource(Resource.Drawable.back_arrow_dark);
            }


            progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);
            amountTextView = view.FindViewById<TextView>(Resource.Id.amountTextView);
            fromTextView = view.FindViewById<TextView>(Resource.Id.fromTextView);
            toTextView = view.FindViewById<TextView>(Resource.Id.toTextView);
            dateTextView = view.FindViewById<TextView>(Resource.Id.dateTextView);
            descriptionTextView = view.FindViewById<TextView>(Resource.Id.descriptionTextView);

            editButton = view.FindViewById<ImageButton>(Resource.Id.editButton);
            editButton.Click += (sender, e) =>
            {
                // GoBack runs first. With ScheduledTransfersFragment as host, it pops this
                // screen's back action before EditScheduledTransfer pushes the form's action. That
                // keeps the last entry of BackActions matched to the screen on top.
                GoBack();
                EditScheduledTransfer(scheduledTransfer);
            };

            alertButton = view.FindViewById<ImageButton>(Resource.Id.alertButton);
            // The dialog is stored in the activity's alertDialog field, and its Ok button only
            // dismisses it.
            alertButton.Click += (sender, e) =>
            {
                ((LoggedInActivity)Activity).alertDialog = new Android.App.AlertDialog.Builder(Activity)
                    .SetTitle("Warning")
                    .SetMessage("This scheduled transfer is already being processed. If you need to edit or delete this transfer, please contact your bank representative.")
                    .SetNegativeButton("Ok", (e, p) =>
                    {

                    })
                    .Show();
            };

            cancelButton = view.FindViewById<ImageButton>(Resource.Id.cancelButton);
            // Only Yes acts, by calling DeleteTransfer. No just dismisses the dialog.
            cancelButton.Click += (sender, e) =>
            {
                ((LoggedInActivity)Activity).alertDialog = new Android.App.AlertDialog.Builder(Activity)
                    .SetTitle("Are you sure?")
                    .SetMessage("Are you sure you want to cancel this transfer?")
                    .SetPositiveButton("Yes", (e, p) =>
                    {
                        DeleteTransfer();
                    })
                    .SetNegativeButton("No", (s, v) =>
                    {

                    })
                    .Show();
            };

            // Runs after every text view and button is found, because LoadScheduledTransfer writes
            // to them and may hide the edit and cancel buttons.
            LoadScheduledTransfer(scheduledTransfer);

            // Dark mode recolors the titles and values after the texts are loaded. Light mode
            // keeps the layout's colors.
            if(Colors.IsDarkMode)
            {
                amountTextView.SetTextColor(Colors.CurrencyTextColor);

                TextView fromTitle = view.FindViewById<TextView>(Resource.Id.fromTitleTextView);
                fromTitle.SetTextColor(Colors.AccountCellTextColor);
                fromTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);

                TextView toTitle = view.FindViewById<TextView>(Resource.Id.toTitleTextView);
                toTitle.SetTextColor(Colors.AccountCellTextColor);
                toTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);

                TextView dateTitle = view.FindViewById<TextView>(Resource.Id.dateTitleTextView);
                dateTitle.SetTextColor(Colors.AccountCellTextColor);
                dateTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);

                TextView descriptionTitle = view.FindViewById<TextView>(Resource.Id.descriptionTitleTextView);
                descriptionTitle.SetTextColor(Colors.AccountCellTextColor);
                descriptionTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);

                view.FindViewById<LinearLayout>(Resource.Id.cellLayout).SetBackgroundColor(Colors.CellBackgroundColor);

                editButton.SetImageResource(Resource.Drawable.edit_white);
                cancelButton.SetImageResource(Resource.Drawable.close_icon);
            }
            return view;
        }

        public void LoadScheduledTransfer(ScheduledTransfer transfer)
        {
            scheduledTransfer = transfer;
            // "C" formats with the current culture's currency symbol and decimals; for example,
            // 1234.5 shows as $1,234.50 under en-US.
            amountTextView.Text = transfer.Amount.ToString("C");
            fromTextView.Text = transfer.FromDisplay;
            toTextView.Text = transfer.ToDisplay;
            dateTextView.Text = transfer.TranDate.ToShortDateString();
            descriptionTextView.Text = transfer.FromDescription;

            // Only the non-editable case changes button visibility. For an editable transfer, the
            // layout's own visibility stands.
            if(transfer.IsEditable == false)
            {
                editButton.Visibility = ViewStates.Gone;
                alertButton.Visibility = ViewStates.Visible;
                cancelButton.Visibility = ViewStates.Gone;
            }
        }

        public async void DeleteTransfer()
        {
            // The progress bar stays visible while the cancel call runs on a worker thread.
            progressBar.Visibility = ViewStates.Visible;

            await Task.Run(() => TransactionManager.CancelTransfer(scheduledTransfer));

            // After the await, execution resumes on the UI thread to refresh the host's list, hide
            // the progress bar and close this screen, in that order.
            RefreshTransfers();
            progressBar.Visibility = ViewStates.Gone;
            GoBack();
        }
    }
}
