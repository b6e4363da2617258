/*
 * Shows bill pay disclosure HTML and lets the user accept it or leave. OnCreateView inflates the
 * layout, wires both buttons, finds the progress bar and then calls LoadDisclosures, which joins
 * the manager's disclosure strings into one HTML page for the WebView. Continue runs
 * ActivateMobileBillPay and then calls the host's GoBack callback on success and on failure. On
 * failure it first shows the manager's BillPayResult message in a toast, and after GoBack it
 * switches to the shortcuts menu. The back button goes straight to the shortcuts menu.
 */
using System;
using System.Threading.Tasks;

using AndroidX.Fragment.App;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Webkit;

namespace AndroidMobileBanking
{
	// ========================================================
	public class iPayDisclosureFragment : Fragment
	{
        /// <summary>
        /// Invoked without a null check, so the host must assign it before Continue is pressed.
        /// </summary>
        public Action GoBack { get; set; }

        private WebView webView { get; set; }
        private ProgressBar progressBar { get; set; }

        // =========================================================
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        // =========================================================
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.ipaydisclosure, container, false);
            v.SetBackgroundColor(Colors.ScreenBackgroundColor);

            this.webView = v.FindViewById<WebView>(Resource.Id.iPayDisclosureWebView);

            Button btnContinue = v.FindViewById<Button>(Resource.Id.NextButton);

            // This handler uses progressBar, which is assigned further down; that works because
            // clicks arrive only after OnCreateView has returned.
            btnContinue.Click += async (sender, e) =>
            {
                this.progressBar.Visibility = ViewStates.Visible;

                // Task.Run moves the activation call off the UI thread. The await resumes on the
                // UI thread, so the views can be touched afterwards.
                var result = await Task.Run(() => DataAccess.BillPayManager.Instance.ActivateMobileBillPay());

                if (result)
                {
                    this.GoBack.Invoke();
                }
                else
                {
                    Toast.MakeText(this.Activity, DataAccess.TransactionManager.BillPayResult, ToastLength.Long).Show();
                    this.GoBack.Invoke();
                    ((LoggedInActivity)this.Activity).ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.Shortcuts);
                }

                this.progressBar.Visibility = ViewStates.Gone;
            };

            Button backButton = v.FindViewById<Button>(Resource.Id.DisclosureBackButton);
            backButton.Click += (sender, e) =>
            {
                ((LoggedInActivity)Activity).ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.Shortcuts);
            };

            // This must run before LoadDisclosures, which sets the progress bar's visibility.
            this.progressBar = v.FindViewById<ProgressBar>(Resource.Id.iPayDisclosureProgressBar);

            this.LoadDisclosures();

            return v;
        }


        public void LoadDisclosures()
        {

            this.progressBar.Visibility = ViewStates.Visible;

            // Stays empty when the disclosure list is null or has no items, so the WebView loads a
            // blank page.
            string disc = "";


            if (DataAccess.BillPayManager.Instance.Disclosures != null)
            {
                if (DataAccess.BillPayManager.Instance.Disclosures.Count > 0)
                {
                    foreach (string s in DataAccess.BillPayManager.Instance.Disclosures)
                    {
                        // Strings are joined with no separator, so each must already be a ready
                        // HTML fragment.
                        disc += s;
                    }
                }
            }


            // The android_asset base URL lets relative links in the HTML resolve to files bundled
            // in the app's assets.
            this.webView.LoadDataWithBaseURL("file:///android_asset/", disc, "text/html", "UTF-8", null);


            this.progressBar.Visibility = ViewStates.Gone;
        }

    }
}
