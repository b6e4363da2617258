/*
 * Shows an external money-management site inside a WebView, titled with the session's display name
 * for that service. LoadMoneyDesktopUrl fetches the URL on a worker thread and loads it. If no URL
 * comes back, it shows an error dialog and sends the user back to the Shortcuts menu.
 */
using System;
using Environment = System.Environment;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Webkit;
using AndroidX.Fragment.App;
using Android.Content;
using DataAccess;

namespace AndroidMobileBanking
{
    public class MoneyDesktopFragment : Fragment
    {
        View mainView { get; set; }
        WebView webView { get; set; }
        ProgressBar progressBar { get; set; }

        IValueCallback callBack { get; set; }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.moneydesktop, container, false);
            view.SetBackgroundColor(Colors.ScreenBackgroundColor);

            mainView = view;

            var headerLayout = view.FindViewById<RelativeLayout>(Resource.Id.moneydesktopHeaderLayout);
            headerLayout.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
            var headerTextView = view.FindViewById<TextView>(Resource.Id.moneydesktopTitleTextView);
            headerTextView.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
            headerTextView.Text = TransactionManager.SessionData.MoneyDesktopDisplayName;
            var menuButton = view.FindViewById<ImageButton>(Resource.Id.moneydesktopMenuButton);
            menuButton.Click += delegate
            {
                (Activity as LoggedInActivity).ShowMenu();
            };
            // HeaderIconsLight is parsed from a string and throws unless it reads "True" or
            // "False"; when it is false, the dark menu icon is used.
            if (!Boolean.Parse(Settings.Instance.HeaderIconsLight))
            {
                menuButton.SetImageResource(Resource.Drawable.ic_nav_menu);
            }

            webView = view.FindViewById<WebView>(Resource.Id.moneydesktopWebView);
            var webSettings = webView.Settings;
            // JavaScript and DOM storage are enabled for the site, and file URLs are blocked from
            // reaching other files or origins. Setting a plain WebViewClient keeps link navigation
            // inside this WebView instead of handing it to an external browser.
            webSettings.JavaScriptEnabled = true;
            webSettings.AllowFileAccessFromFileURLs = false;
            webSettings.AllowUniversalAccessFromFileURLs = false;
            webSettings.BuiltInZoomControls = true;
            webSettings.AllowContentAccess = true;
            webSettings.AllowFileAccess = true;
            webSettings.DomStorageEnabled = true;
            webView.SetWebViewClient(new WebViewClient());

            progressBar = view.FindViewById<ProgressBar>(Resource.Id.moneyDesktopProgressBar);

            // async void call that is not awaited, so the view is returned while the URL is still
            // being fetched.
            LoadMoneyDesktopUrl();

            return view;
        }

        /// <summary>
        /// The URL is assigned inside the worker closure; an empty or whitespace result is treated
        /// as a failure.
        /// </summary>
        public async void LoadMoneyDesktopUrl()
        {
            progressBar.Visibility = ViewStates.Visible;

            string url = "";
            await Task.Run(() =>
                {
                    url = TransactionManager.GetMoneyDesktopUrl();
                    return url;
                });
            if (!string.IsNullOrWhiteSpace(url))
            {
                webView.LoadUrl(url);
                progressBar.Visibility = ViewStates.Gone;
            }
            else
            {
                // Activity is null if the fragment was detached while the fetch ran, and then only
                // the progress bar is hidden.
                if (Activity == null)
                {
                    progressBar.Visibility = ViewStates.Gone;
                    return;
                }
                (Activity as LoggedInActivity).alertDialog = new global::Android.App.AlertDialog.Builder(Activity).SetTitle("Error")
                                                                     .SetMessage("There was an error connecting to " + TransactionManager.SessionData.MoneyDesktopDisplayName + ". Please try again later or contact your bank representative." + Environment.NewLine +
            "Alternatively, you can access " + TransactionManager.SessionData.MoneyDesktopDisplayName + " through your online banking site.")
                                                                     .SetPositiveButton("Ok", (senderAlert, args) =>
                    {
                        //do nothing
                    })
                                                                     .Show();
                // Navigation to Shortcuts happens right after the dialog is shown, without waiting
                // for "Ok".
                progressBar.Visibility = ViewStates.Gone;
                (Activity as LoggedInActivity).ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.Shortcuts);
            }
        }
    }
}
