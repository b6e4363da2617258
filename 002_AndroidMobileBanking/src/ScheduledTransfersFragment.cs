/*
 * Lists the scheduled transfers from TransactionManager by date and opens child screens over the
 * list. A tapped transfer opens a review screen; the add button opens a transfer form for a new
 * transfer, and the review screen can open it to edit one. Each child is added into this
 * fragment's own view through ChildFragmentManager. Each show pushes a matching hide action onto
 * the activity's BackActions, and the matching hide method pops it. Children call
 * LoadScheduledTransfers to refresh the list. When scheduled transfers are not allowed, the form
 * opens at once instead of the list.
 */
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using DataAccess;
using DeviceBanking.DTO;
using Google.Android.Material.Snackbar;
using Google.Android.Material.TextField;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Color = Android.Graphics.Color;

namespace AndroidMobileBanking
{
    public class ScheduledTransfersFragment : AndroidX.Fragment.App.Fragment
    {
        View mainView { get; set; }
        ProgressBar progressBar { get; set; }
        ListView listView { get; set; }
        TextView noTransfersTextView { get; set; }
        ScheduledTransfersAdapter adapter { get; set; }

        /// <summary>
        /// Only the latest review screen and form are tracked. Each show replaces the reference,
        /// and each hide removes the one currently referenced.
        /// </summary>
        ScheduledTransferReviewFragment reviewFragment { get; set; }
        TransfersFragment transfersFragment { get; set; }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.ScheduledTransfersLayout, container, false);
            view.SetBackgroundColor(Colors.ScreenBackgroundColor);
            mainView = view;

            RelativeLayout parentLayout = view.FindViewById<RelativeLayout>(Resource.Id.parentLayout);

            RelativeLayout headerLayout = view.FindViewById<RelativeLayout>(Resource.Id.headerLayout);
            headerLayout.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));

            TextView headerText = view.FindViewById<TextView>(Resource.Id.headerText);
            headerText.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));

            ImageButton menuButton = view.FindViewById<ImageButton>(Resource.Id.menuButton);
            menuButton.Click += (sender, e) =>
            {
                ((LoggedInActivity)Activity).ShowMenu();
            };
            // The dark menu icon is used only when light header icons are turned off. bool.Parse
            // throws on anything other than "true" or "false".
            if (bool.Parse(Settings.Instance.HeaderIconsLight) == false)
            {
                menuButton.SetImageResource(Resource.Drawable.more_black);
            }

            progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);
            listView = view.FindViewById<ListView>(Resource.Id.listView);
            listView.ItemClick += onItemSelected;
            noTransfersTextView = view.FindViewById<TextView>(Resource.Id.noTransfersTextView);
            ImageButton addButton = view.FindViewById<ImageButton>(Resource.Id.addButton);
            addButton.Click += (sender, e) =>
            {
                ShowTransfers();
            };

            // The flag passed depends on placement: the light-header-icons setting when the FDIC
            // image sits at the top, dark mode otherwise.
            AndroidMobileBanking.AddFDICImage(Activity, parentLayout, addButton, Settings.Instance.FDICImageLocation.ToLower() == "top" ? bool.Parse(Settings.Instance.HeaderIconsLight) : Colors.IsDarkMode);

            if(Colors.IsDarkMode)
            {
                addButton.SetImageResource(Resource.Drawable.add_darkmode);
                addButton.SetBackgroundColor(Colors.CellBackgroundColor);
            }

            // Runs last so that progressBar, listView and noTransfersTextView are already found.
            LoadScheduledTransfers();

            return view;
        }

        public async void LoadScheduledTransfers()
        {
            // With scheduled transfers disabled, the form opens instead and no list is loaded.
            if (TransferManager.AllowScheduledTrsfs == false)
            {
                ShowTransfers();
                return;
            }

            progressBar.Visibility = ViewStates.Visible;

            // An empty adapter goes in first, so rows from an earlier load disappear while the new
            // list is fetched.
            adapter = new ScheduledTransfersAdapter(Activity, new List<ScheduledTransfer>());
            listView.Adapter = adapter;
            adapter.NotifyDataSetChanged();

            // Fetched on a worker thread and sorted by TranDate, earliest first.
            List<ScheduledTransfer> transfers = await Task.Run(() => TransactionManager.GetScheduledTransfers().OrderBy(st => st.TranDate).ToList());
            adapter = new ScheduledTransfersAdapter(Activity, transfers);
            listView.Adapter = adapter;
            adapter.NotifyDataSetChanged();

            // An empty result shows the no-transfers text in place of the list.
            if(adapter.Count > 0)
            {
                listView.Visibility = ViewStates.Visible;
                noTransfersTextView.Visibility = ViewStates.Gone;
            }
            else
            {
                listView.Visibility = ViewStates.Gone;
                noTransfersTextView.Visibility = ViewStates.Visible;
            }

            progressBar.Visibility = ViewStates.Gone;
        }

        void onItemSelected(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Reads from the adapter currently attached, which is the latest one set by
            // LoadScheduledTransfers.
            ScheduledTransfer tappedRow = ((ScheduledTransfersAdapter)listView.Adapter).GetRow(e.Position);

            ShowTransferReview(tappedRow);
        }

        /// <summary>
        /// The review screen calls this after closing itself, so the form opens with the chosen
        /// transfer.
        /// </summary>
        public void EditScheduledTransfer(ScheduledTransfer transfer)
        {
            ShowTransfers(transfer);
        }

        public void ShowTransferReview(ScheduledTransfer transfer)
        {
            reviewFragment = new ScheduledTransferReviewFragment();
            reviewFragment.GoBack = HideTransferReview;
            // Passing LoadScheduledTransfers lets the review reload this list after a cancel.
            reviewFragment.RefreshTransfers = LoadScheduledTransfers;
            reviewFragment.EditScheduledTransfer = EditScheduledTransfer;
            reviewFragment.scheduledTransfer = transfer;

            // The hide action is pushed as the child is added. HideTransferReview pops the last
            // entry, so that entry must still belong to the review when it closes.
            var transaction = ChildFragmentManager.BeginTransaction();
            ((LoggedInActivity)Activity).BackActions.Add(HideTransferReview);
            transaction.Add(mainView.Id, reviewFragment, "reviewFragment");
            transaction.Commit();
        }

        public void HideTransferReview()
        {
            if (reviewFragment != null)
            {
                // Removes the last back action, relying on the review's own entry being on top.
                var transaction = ChildFragmentManager.BeginTransaction();
                ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
                transaction.Remove(reviewFragment);
                transaction.Commit();
            }
        }

        /// <summary>
        /// A null transfer opens the form for a new transfer. A given transfer is handed to the
        /// form for editing.
        /// </summary>
        public void ShowTransfers(ScheduledTransfer transfer = null)
        {
            Task<List<Account>> getAccountsTask = Task.Run(() => AccountManager.GetWithdrawalAccounts(false));

            transfersFragment = new TransfersFragment();
            transfersFragment.GoBack = HideTransfers;
            // Lets the form reload this list when it changes transfers.
            transfersFragment.RefreshTransfers = LoadScheduledTransfers;
            transfersFragment.transfer = transfer;

            var transaction = ChildFragmentManager.BeginTransaction();
            ((LoggedInActivity)Activity).BackActions.Add(HideTransfers);
            transaction.Add(mainView.Id, transfersFragment, "transfersFragment");
            transaction.Commit();
        }

        public void HideTransfers()
        {
            if (transfersFragment != null)
            {
                // Removes the last back action, relying on the form's own entry being on top.
                var transaction = ChildFragmentManager.BeginTransaction();
                ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
                transaction.Remove(transfersFragment);
                transaction.Commit();
            }
        }
    }
}
