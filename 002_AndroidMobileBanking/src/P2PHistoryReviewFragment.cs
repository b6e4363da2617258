using System;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using DeviceBanking.DTO;
using AndroidX.Fragment.App;
using Android.Graphics;
using DataAccess;
using static AndroidMobileBanking.LoggedInActivity;
using static AndroidMobileBanking.TransferAmountDialog;
using static AndroidMobileBanking.MenuFragmentTypes;

/*
 * Description: Handles loading the P2PHistoryReviewFragment.axml layout.
 *              P2P being Person to Person transfer.
 */
namespace AndroidMobileBanking
{
    /// <summary>
    /// Shows one payment and lets the user cancel it while its status reads "waiting".
    /// reviewPayment must be set before the view is created, because OnCreateView reads it
    /// directly.
    /// </summary>
    public class P2PHistoryReviewFragment : Fragment
    {
        #region Properties

        // Delegate action to return to the previous fragment.
        public Action GoBack { get; set; }
        // Delegate action to reload the list of p2p payments.
        public Action RefreshPayments { get; set; }

        // P2PPayment to set and display for review and the ability to cancel.
        public P2PPayment reviewPayment { get; set; }
        // Progressbar to display when loading information.
        private ProgressBar progressBar { get; set; }
        // Textview for displaying payment amount.
        private TextView amountTextView { get; set; }
        // Texview for displaying account the funds are coming from.
        private TextView fromTextView { get; set; }
        // Textview for displaying the person being paid.
        private TextView toTextView { get; set; }
        // Textview for display pending payment to be delivered date.
        private TextView dateTextView { get; set; }
        // Textview for displaying the payment status.
        private TextView statusTextView { get; set; }
        // Footer layout
        private LinearLayout footer { get; set; }
        #endregion

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        // Inflate the main view and set all the design and event handlers
        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Android.Views.View view = inflater.Inflate(Resource.Layout.P2PHistoryReviewFragment, container, false);
            view.SetBackgroundColor(Colors.ScreenBackgroundColor);

            // Set design aspects.
            RelativeLayout header = view.FindViewById<RelativeLayout>(Resource.Id.headerLayout);
            header.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
            TextView headerText = view.FindViewById<TextView>(Resource.Id.headerText);
            headerText.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));

            ImageButton backButton = view.FindViewById<ImageButton>(Resource.Id.backButton);
            backButton.Click += delegate
            {
                // GoBack must be set by the host before the user can tap, or this throws.
                GoBack();
            };
            if (Boolean.Parse(Settings.Instance.HeaderIconsLight))
            {
                backButton.SetImageResource(Resource.Drawable.ArrowBack);
            }
            else
            {
                backButton.SetImageResource(Resource.Drawable.ArrowBackDark);
            }

            progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);

            amountTextView = view.FindViewById<TextView>(Resource.Id.amountTextView);
            amountTextView.SetTextColor(Colors.BlackWhiteTextColor);

            TextView fromHeader = view.FindViewById<TextView>(Resource.Id.fromHeader);
            fromHeader.SetTextColor(Colors.AccountCellTextColor);

            fromTextView = view.FindViewById<TextView>(Resource.Id.fromTextView);

            TextView toHeader = view.FindViewById<TextView>(Resource.Id.toHeader);
            toHeader.SetTextColor(Colors.AccountCellTextColor);

            toTextView = view.FindViewById<TextView>(Resource.Id.toTextView);

            TextView whenHeader = view.FindViewById<TextView>(Resource.Id.whenHeader);
            whenHeader.SetTextColor(Colors.AccountCellTextColor);

            dateTextView = view.FindViewById<TextView>(Resource.Id.dateTextView);

            TextView statusHeader = view.FindViewById<TextView>(Resource.Id.statusHeader);
            statusHeader.SetTextColor(Colors.AccountCellTextColor);

            statusTextView = view.FindViewById<TextView>(Resource.Id.statusTextView);

            footer = view.FindViewById<Android.Widget.LinearLayout>(Resource.Id.footer);
            footer.SetBackgroundColor(Colors.CellBackgroundColor);

            Android.Widget.ImageButton deleteButton = view.FindViewById<Android.Widget.ImageButton>(Resource.Id.deleteIcon);
            deleteButton.Click += delegate
            {
                ((LoggedInActivity)this.Activity).alertDialog = new Android.App.AlertDialog.Builder(this.Activity)
                    .SetTitle("Are you sure?")
                    .SetMessage("Are you sure you want to cancel this payment?")
                    .SetPositiveButton("Yes", (e, i) =>
                    {
                        DeletePayment();
                    })
                    .SetNegativeButton("No", (s, t) => { })
                    .Show();
            };
            if (Colors.IsDarkMode)
            {
                deleteButton.SetImageResource(Resource.Drawable.TrashIconDark);
            }

            LoadReviewPayment(reviewPayment);

            return view;
        }

        // Delete the payment using the ID from the reviewPayment.
        // When finished, refresh the list of p2p payments and hide the p2p review fragment.
        public async void DeletePayment()
        {
            progressBar.Visibility = ViewStates.Visible;

            // No result or error is checked here; if the call throws, the await rethrows, and the
            // async void method cannot report it to a caller.
            await Task.Run(() => TransactionManager.CancelP2PPayment(reviewPayment.ID));

            // Starts the parent's reload without waiting for it, because the parent's
            // LoadP2pHistory is async void.
            RefreshPayments();

            progressBar.Visibility = ViewStates.Gone;

            GoBack();
        }

        // Set the information to display for the reviewPayment
        public void LoadReviewPayment(P2PPayment payment)
        {
            reviewPayment = payment;

            amountTextView.Text = payment.WithdrawalTransaction.Amount.ToString("C");
            fromTextView.Text = payment.WithdrawalTransaction.FormattedAccountType + " " + payment.WithdrawalTransaction.FormattedAccountNumber;
            toTextView.Text = payment.DepositTransaction.Name + " " + payment.DepositTransaction.Email;
            dateTextView.Text = payment.DraftedDate.ToString();
            statusTextView.Text = payment.Status;

            // Cancel is offered only for statuses containing "waiting", in any case, e.g. "Waiting
            // for Recipient". payment.Status must not be null.
            if (!payment.Status.ToLower().Contains("waiting"))
                footer.Visibility = ViewStates.Gone;
            else
                footer.Visibility = ViewStates.Visible;
        }
    }
}
