/*
 * Opens a bill-pay single sign-on page inside a WebView once an enrollment check passes.
 * OnCreateView styles the header, wires the menu button, configures the WebView and then calls
 * CheckEnrollment. CheckEnrollment runs the enrollment request on a worker thread. Depending on
 * the answer it overlays an enrollment child fragment, calls LoadSSOUrl to load the sign-on page,
 * or reports a submitted enrollment and returns to the Shortcuts menu. Both async methods return
 * without touching the UI if the fragment has been detached while they waited.
 */
using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Webkit;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using DataAccess;
using DeviceBanking.DTO;
using Fragment = AndroidX.Fragment.App.Fragment;
using FragmentTransaction = AndroidX.Fragment.App.FragmentTransaction;

namespace AndroidMobileBanking
{
	public class iPaySSOFragment : Fragment
	{
        #region Properties

        /// <summary>
        /// Root view of this fragment. Its id is the container that ShowEnrollment adds the child
        /// fragment into.
        /// </summary>
        View mainView { get; set; }
        WebView webView { get; set; }
        ProgressBar progressBar { get; set; }

        /// <summary>
        /// Created on the first ShowEnrollment call and reused after that.
        /// </summary>
        iPayEnrollFragment iPayEnrollFragment { get; set; }

        #endregion

        public override void OnCreate(Bundle savedInstanceState)
		{
		    base.OnCreate(savedInstanceState);
		}

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.ipay_sso, container, false);
            v.SetBackgroundColor(Colors.ScreenBackgroundColor);
            this.mainView = v;

            RelativeLayout headerLayout = (RelativeLayout)v.FindViewById(Resource.Id.headerLayout);
            headerLayout.SetBackgroundColor(Settings.Instance.HeaderBackgroundColor.ParseColor());

            TextView headerTextView = (TextView)v.FindViewById(Resource.Id.headerLabel);
            headerTextView.SetTextColor(Settings.Instance.HeaderTextColor.ParseColor());

            ImageButton menuButton = (ImageButton)v.FindViewById(Resource.Id.menuButton);
            // The web page may have opened the soft keyboard, so the keyboard is hidden before the
            // menu opens. webView is assigned later in this method, but before any click can
            // arrive.
            menuButton.Click += delegate
            {
                InputMethodManager inputManager = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                inputManager.HideSoftInputFromWindow(this.webView.WindowToken, 0);

                ((LoggedInActivity)Activity).ShowMenu();
            };
            // bool.Parse accepts only "true" or "false", ignoring case and surrounding whitespace,
            // and throws FormatException for anything else. A false value swaps in the hamburger
            // icon.
            if (!bool.Parse(Settings.Instance.HeaderIconsLight))
                menuButton.SetImageResource(Resource.Drawable.icon_hamburger);

            this.webView = (WebView)v.FindViewById(Resource.Id.webView);
            // The page gets JavaScript, DOM storage and zoom controls. File-URL access is off,
            // while content URL access stays on.
            WebSettings settings = webView.Settings;
            settings.JavaScriptEnabled = true;
            settings.AllowFileAccessFromFileURLs = false;
            settings.AllowUniversalAccessFromFileURLs = false;
            settings.BuiltInZoomControls = true;
            settings.AllowContentAccess = true;
            settings.AllowFileAccess = false;
            settings.DomStorageEnabled = true;
            webView.SetWebViewClient(new AlliedP2pWebViewClient(Activity));


            progressBar = (ProgressBar)v.FindViewById(Resource.Id.progressBar);

            // CheckEnrollment shows progressBar at once, so progressBar must be assigned before
            // this call.
            CheckEnrollment();

            return v;
        }

        /// <summary>
        /// The response is assigned inside Task.Run and read only after the await completes. Being
        /// async void, this method cannot be awaited by its caller.
        /// </summary>
        public async void CheckEnrollment()
        {
            progressBar.Visibility = ViewStates.Visible;
            iPayCheckEnrollmentResponse response = new iPayCheckEnrollmentResponse();
            await Task.Run(() => response = TransactionManager.iPayCheckEnrollment());
            // The user can leave the screen while the request runs. Returning here avoids casting
            // a null Activity and showing dialogs on a detached fragment.
            if (!IsAdded || Activity == null)
                return;

            progressBar.Visibility = ViewStates.Gone;

            // NeedsEnrolled is checked first, so it wins when both flags are set. When neither
            // flag is set, the enrollment is reported as submitted and the user is sent to
            // Shortcuts.
            if (response.NeedsEnrolled)
            {
                ShowEnrollment();
            }
            else if (response.Enrolled)
            {
                LoadSSOUrl();
            }
            else
            {
                ((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity).SetMessage("Your enrollment has been successfully submitted.").SetNegativeButton("Ok", delegate
                {

                }).Show();
                ((LoggedInActivity)Activity).ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.Shortcuts);
            }

        }

        /// <summary>
        /// One string carries either a URL or an error message. A value containing "http" is loaded
        /// into the WebView. Any other non-blank value, for example "Service unavailable", appears
        /// as the text of a dialog titled Error. A blank value only hides the progress bar.
        /// </summary>
        public async void LoadSSOUrl()
        {
            progressBar.Visibility = ViewStates.Visible;
            string url = "";
            await Task.Run(() => url = TransactionManager.GetBillPaySSOUrl());
            if (!IsAdded || Activity == null)
                return;

            if (!string.IsNullOrWhiteSpace(url))
            {
                if (url.Contains("http"))
                    webView.LoadUrl(url);
                else
                {
                    ((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity).SetTitle("Error").SetMessage(url).SetNegativeButton("Ok", delegate
                    {

                    }).Show();
                }
            }
            
            progressBar.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Adds the enrollment fragment over this fragment's root. It also pushes a back action
        /// that opens Shortcuts, so pressing back leaves the whole screen instead of just closing
        /// the overlay.
        /// </summary>
        public void ShowEnrollment()
        {
            if (iPayEnrollFragment == null)
            {
                iPayEnrollFragment = new iPayEnrollFragment();
            }

            FragmentTransaction trans = ChildFragmentManager.BeginTransaction();
            ((LoggedInActivity)Activity).BackActions.Add(new Action(() => {
                ((LoggedInActivity)Activity).ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.Shortcuts);
            }));
            trans.Add(mainView.Id, iPayEnrollFragment, "iPayEnrollFragment");
            trans.Commit();
        }

        /// <summary>
        /// Removes the enrollment overlay if one was ever created. The activity's BackActions list
        /// is left unchanged.
        /// </summary>
        public void HideEnrollment()
        {
            if (iPayEnrollFragment != null)
            {
                FragmentTransaction trans = ChildFragmentManager.BeginTransaction();
                trans.Remove(iPayEnrollFragment);
                trans.Commit();
            }
        }
    }
}
