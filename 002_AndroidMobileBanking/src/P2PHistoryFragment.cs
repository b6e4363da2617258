using System;
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using Android.Widget;
using DeviceBanking.DTO;
using DataAccess;
using System.Threading.Tasks;
using static AndroidMobileBanking.MenuFragmentTypes;
using Android.Content;
using Android.Webkit;
using Android.Net.Http;
using Android.Graphics;
using Android.Content.Res;

/*
 * Description: Handles loading the P2PHistoryFragment.axml layout and adding/removing child fragments.
 *              P2P being Person to Person transfer.
 */
namespace AndroidMobileBanking
{
    /// <summary>
    /// Hosts either the list of past payments or, when alternative p2p is on, a web view in its
    /// place. New-payment and review screens are added as child fragments over mainView, each
    /// pushing a back action that its hide method pops.
    /// </summary>
    internal class P2PHistoryFragment : Fragment
    {
        #region Properties

        // Main view inflated for the fragment.
        private View mainView { get; set; }
        // Progressbar to display when loading information.
        private ProgressBar progressBar { get; set; }
        // Listview of transfers.
        private ListView listView { get; set; }
        // Textview to display when there are no transfers.
        private TextView noPaymentsTextView { get; set; }

        // Fragment for reviewing a p2p payment.
        private P2PHistoryReviewFragment reviewFragment { get; set; }
        // Fragment for creating a new payment.
        private P2PFragment p2pFragment { get; set; }
        // Adapter for displaying list of p2p payments.
        private P2PHistoryAdapter adapter { get; set; }
        // Alternative p2p display.
        private WebView webView { get; set; }
        #endregion

        // Inflate main view and set default values for design.
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.P2PHistoryFragment, container, false);
            view.SetBackgroundColor(Colors.ScreenBackgroundColor);
            mainView = view;

            // Set design aspects.
            RelativeLayout header = view.FindViewById<RelativeLayout>(Resource.Id.headerRelativeLayout);
            header.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
            TextView headerText = view.FindViewById<TextView>(Resource.Id.headerText);
            headerText.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
            // The header title comes from session data rather than a fixed string.
            headerText.Text = TransactionManager.SessionData.P2PDisplayName;

            ImageButton headerMenuButton = view.FindViewById<ImageButton>(Resource.Id.headerMenuButton);
            headerMenuButton.Click += delegate
            {
                ((LoggedInActivity)Activity).ShowMenu();
            };
            // Boolean.Parse throws if the setting is anything but "true" or "false"
            // (case-insensitive), so the setting must always hold one of those.
            if (!Boolean.Parse(Settings.Instance.HeaderIconsLight))
            {
                headerMenuButton.SetImageResource(Resource.Drawable.MenuDarkIcon);
            }

            progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);
            listView = view.FindViewById<ListView>(Resource.Id.listview);
            // The handler reads the row from whatever adapter is current, so it stays correct
            // after LoadP2pHistory swaps adapters.
            listView.ItemClick += onItemSelected;

            noPaymentsTextView = view.FindViewById<TextView>(Resource.Id.noTransactionsText);
            noPaymentsTextView.SetTextColor(Colors.AccountCellTextColor);

            ImageButton addButton = view.FindViewById<ImageButton>(Resource.Id.addButton);
            addButton.Click += delegate
            {
                ShowP2p();
            };
            if (Colors.IsDarkMode)
            {
                addButton.SetImageResource(Resource.Drawable.PlusButtonDark);
                addButton.SetBackgroundColor(Colors.CellBackgroundColor);
            }

            webView = view.FindViewById<WebView>(Resource.Id.webView);
            var webSettings = webView.Settings;
            // JavaScript and DOM storage are enabled for the alternative p2p page, while file and
            // content access are turned off.
            webSettings.JavaScriptEnabled = true;
            webSettings.AllowFileAccessFromFileURLs = false;
            webSettings.AllowUniversalAccessFromFileURLs = false;
            webSettings.BuiltInZoomControls = true;
            webSettings.AllowFileAccess = false;
            webSettings.AllowContentAccess = false;
            webSettings.DomStorageEnabled = true;
            // The client hands sms and mailto links to other apps instead of loading them in the
            // web view.
            webView.SetWebViewClient(new AlliedP2pWebViewClient(this.Activity));

            // If we are using alternative p2p, show the web view, hide the add button and load the ssourl
            // for the alternative p2p.
            // Else, load the list of p2p payments.
            if (TransactionManager.SessionData.AlternativeP2PEnabled)
            {
                webView.Visibility = ViewStates.Visible;
                // The add button is hidden in this mode, so ShowP2p is reachable only from the
                // native list.
                addButton.Visibility = ViewStates.Gone;
                LoadSSOUrl();
            }
            else
            {
                // Called without await because the method is async void; view creation returns
                // before the history arrives.
                LoadP2pHistory();
            }
            return view;
        }
       
        // Load list of p2p payments.
        public async void LoadP2pHistory()
        {
            progressBar.Visibility = ViewStates.Visible;

            var emptyList = new List<P2PPayment>();

            // An empty adapter is set first so the old rows are cleared while the request runs.
            adapter = new P2PHistoryAdapter(this.Activity, emptyList);

            listView.Adapter = adapter;

            adapter.NotifyDataSetChanged();

            // The request runs on a worker thread; the code after the await continues on the UI
            // thread, where touching views is allowed.
            var history = await Task.Run(() => TransactionManager.GetP2PPayments());
            if (Activity == null)
            {
                return;
            }

            adapter = new P2PHistoryAdapter(this.Activity, history);

            listView.Adapter = adapter;

            adapter.NotifyDataSetChanged();

            // With no payments the list is hidden and the "no transactions" text is shown instead.
            if (adapter.Count > 0)
            {
                listView.Visibility = ViewStates.Visible;
                noPaymentsTextView.Visibility = ViewStates.Gone;
            }
            else
            {
                listView.Visibility = ViewStates.Gone;
                noPaymentsTextView.Visibility = ViewStates.Visible;
            }

            progressBar.Visibility = ViewStates.Gone;
        }

        // Add the p2p fragment as a child fragment to create a new payment.
        public void ShowP2p()
        {
            p2pFragment = new P2PFragment();
            // GoBack and the back action pushed onto BackActions both run HideP2p, and HideP2p
            // pops the last entry. So nothing else may be pushed while this screen is open, or the
            // wrong action would be removed.
            p2pFragment.GoBack = new Action(HideP2p);

            FragmentTransaction ft = this.ChildFragmentManager.BeginTransaction();
            ((LoggedInActivity)Activity).BackActions.Add(new Action(HideP2p));
            // Added into mainView's own id, so the child is drawn over the list.
            ft.Add(this.mainView.Id, p2pFragment, "p2pFragment");
            ft.Commit();
        }

        // Load the url for alternative p2p.
        public async void LoadSSOUrl()
        {
            progressBar.Visibility = ViewStates.Visible;

            var url = "";
            // An empty or whitespace result falls through to bill pay.
            await Task.Run(() => url = TransactionManager.GetP2PSSOUrl());
            if (Activity == null)
            {
                return;
            }

            if (!String.IsNullOrWhiteSpace(url))
            {
                webView.LoadUrl(url);
            }
            else
            {
                // When no URL comes back, the user is sent to the bill pay screen.
                RedirectToAlliedBillPay();
            }

            progressBar.Visibility = ViewStates.Gone;
        }

        private void RedirectToAlliedBillPay()
        {
            ((LoggedInActivity)Activity).ShowMenuFragment(MenuFragmentType.BillPay);
        }

        // Hide the p2p fragment and reload the list of p2p payments.
        public void HideP2p()
        {
            // Without this check, calling before ShowP2p would skip the pop and the remove but
            // still reload the list.
            if (p2pFragment != null)
            {
                FragmentTransaction ft = this.ChildFragmentManager.BeginTransaction();
                ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
                ft.Remove(p2pFragment);
                ft.Commit();
            }

            // The list is reloaded even when no child was shown, so any new payment appears.
            LoadP2pHistory();
        }

        private void onItemSelected(object sender, AdapterView.ItemClickEventArgs e)
        {
            P2PPayment payment = ((P2PHistoryAdapter)listView.Adapter).GetRow(e.Position);

            ShowPaymentReview(payment);
        }

        // Add the p2p review fragment as a child fragment to review and cancel payments.
        public void ShowPaymentReview(P2PPayment item)
        {
            reviewFragment = new P2PHistoryReviewFragment();
            reviewFragment.GoBack = new Action(HideTransferReview);
            // Lets the review screen reload this list after a cancel.
            reviewFragment.RefreshPayments = new Action(LoadP2pHistory);
            reviewFragment.reviewPayment = item;

            FragmentTransaction ft = this.ChildFragmentManager.BeginTransaction();
            ((LoggedInActivity)Activity).BackActions.Add(new Action(HideTransferReview));
            ft.Add(this.mainView.Id, reviewFragment, "reviewFragment");
            ft.Commit();
        }

        // Hide the p2p review fragment.
        public void HideTransferReview()
        {
            if (reviewFragment != null)
            {
                FragmentTransaction ft = this.ChildFragmentManager.BeginTransaction();
                ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
                ft.Remove(reviewFragment);
                ft.Commit();
            }
        }
    }

    /// <summary>
    /// Hands text and e-mail links to the phone's apps exactly as the Allied bill-pay view does.
    /// </summary>
    public class AlliedP2pWebViewClient : AlliedWebViewClient
    {
        public AlliedP2pWebViewClient(Android.App.Activity con) : base(con)
        {
        }
    }
}
