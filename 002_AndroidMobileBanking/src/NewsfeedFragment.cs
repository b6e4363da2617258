/*
 * Shows HTML held in settings in a WebView, with a button to accept it. Accepting stores
 * DisplayNewsfeed as the string "False" and switches the host activity to the Accounts menu.
 */
using Android.OS;
using Android.Runtime;
using AndroidX.Fragment.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using DataAccess;
using Android.Webkit;

namespace AndroidMobileBanking
{
	public class NewsfeedFragment : Fragment
	{
        WebView webView { get; set; }

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.newsfeed, container, false);
            view.SetBackgroundColor(Colors.CellBackgroundColor);

            var acceptButton = view.FindViewById<Button>(Resource.Id.newsfeedAcceptButton);
            acceptButton.Click += (sender, e) => {
                // The setting is stored as a string, so "False" is written rather than a bool.
                Settings.Instance.DisplayNewsfeed = "False";
                (Activity as LoggedInActivity).ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.Accounts);
            };

            webView = view.FindViewById<WebView>(Resource.Id.newsfeedWebView);
            var webSettings = webView.Settings;
            webSettings.JavaScriptEnabled = true;
            webSettings.AllowFileAccessFromFileURLs = false;
            webSettings.AllowUniversalAccessFromFileURLs = false;
            webSettings.AllowContentAccess = true;
            webSettings.AllowFileAccess = true;
            webSettings.DomStorageEnabled = true;
            webView.SetWebViewClient(new WebViewClient());
            webView.LoadDataWithBaseURL("file:///android_asset/", Settings.Instance.NewsfeedHtml, "text/html", "UTF-8", null);

            return view;
        }
	}
}
