/*
 * Hosts the bill pay web page inside a fragment. When the view is created, it styles the header,
 * configures a WebView and checks enrollment. It then either shows an enrollment child fragment or
 * fetches a single sign-on URL and loads it. When the page opens a file chooser, the chrome client
 * stores the page's callback here and calls TakePhoto, which launches CameraActivity.
 * OnActivityResult later writes the captured JPEG to the cache and hands its file URI back through
 * that stored callback, so callBack is the state shared across that round trip.
 */
using Android.App;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidMobileBanking;
using AndroidX.Fragment.App;
using AndroidX.Core.App;
using DataAccess;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using System.IO;
using Java.IO;
using Android.OS;

namespace AndroidMobileBanking
{
    public class AlliedBillPayFragment : AndroidX.Fragment.App.Fragment
    {
        View mainView { get; set; }
        WebView webView { get; set; }
        ProgressBar progressBar { get; set; }
        /// <summary>
        /// Holds the page's pending file chooser callback from the moment the camera is requested
        /// until OnActivityResult or CancelFileChooser answers it.
        /// </summary>
        IValueCallback callBack { get; set; }

        public bool isUserEnrolled { get; set; }

        /// <summary>
        /// Set by ShowEnrollment, and HideEnrollment removes the child fragment only when this is
        /// set.
        /// </summary>
        AlliedBillPayEnrollFragment alliedEnrollFragment { get; set; }
        
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment manager attaches the returned view
            // itself.
            var view = inflater.Inflate(Resource.Layout.alliedbillpay, container, false);
            view.SetBackgroundColor(Colors.ScreenBackgroundColor);

            mainView = view;

            var titleView = view.FindViewById<RelativeLayout>(Resource.Id.titleView);
            titleView.SetBackgroundColor(Settings.Instance.HeaderBackgroundColor.ParseColor());

            TextView titleTextView = view.FindViewById<TextView>(Resource.Id.titleTextView);
            titleTextView.SetTextColor(Settings.Instance.HeaderTextColor.ParseColor());

            ImageButton menuButton = view.FindViewById<ImageButton>(Resource.Id.menuButton);
            menuButton.Click += (s, e) =>
            {
                // Hide keyboard
                Android.Views.InputMethods.InputMethodManager imm = (Android.Views.InputMethods.InputMethodManager)this.Activity.GetSystemService(Context.InputMethodService);
                // Uses the WebView's window token, which OnCreateView assigns before returning the
                // view, so it is set before any click can arrive.
                imm.HideSoftInputFromWindow(webView.WindowToken, Android.Views.InputMethods.HideSoftInputFlags.None);
                ((LoggedInActivity)Activity).ShowMenu();
            };

            // HeaderIconsLight must hold text that bool.Parse accepts, such as "true" or "False",
            // or this throws; when it is false, the black menu icon is set.
            if (!bool.Parse(Settings.Instance.HeaderIconsLight))
            {
                menuButton.SetImageResource(Resource.Drawable.ic_menu_black_24dp);
            }

            webView = view.FindViewById<WebView>(Resource.Id.webView);

            var webSettings = webView.Settings;
            webSettings.JavaScriptEnabled = true;
            webSettings.AllowFileAccessFromFileURLs = false;
            webSettings.AllowUniversalAccessFromFileURLs = false;
            webSettings.BuiltInZoomControls = true;
            webSettings.AllowContentAccess = true;
            webSettings.AllowFileAccess = true;
            webSettings.DomStorageEnabled = true;

            // The two delegates let the chrome client store the page's file callback in this
            // fragment and start the camera when the page asks for a file.
            webView.SetWebChromeClient(new AlliedWebChromeClient(Activity, () => { TakePhoto(); }, (value) => { SetCallBack(value); }));
            webView.SetWebViewClient(new AlliedWebViewClient(Activity));

            progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);

            // The check runs asynchronously, so the view is returned before enrollment is known
            // and the WebView stays empty until the check finishes.
            CheckEnrollment();

            return view;
        }

        /// <summary>
        /// The cached AlliedBillPayIsEnrolled flag skips the server check; otherwise
        /// IsUserEnrolledBillPay runs on a pool thread, and its result chooses between the
        /// enrollment screen and the SSO load.
        /// </summary>
        public async void CheckEnrollment()
        { 
            if (TransactionManager.AlliedBillPayIsEnrolled)
                isUserEnrolled = true;
            else
                await Task.Run(() => isUserEnrolled = TransactionManager.IsUserEnrolledBillPay());
            
            if (!isUserEnrolled)
            {
                ShowEnrollment();
            }
            else 
            {
                LoadSSOUrl();
            }
            
        }

        /// <summary>
        /// Overlays the enrollment fragment on mainView's id and registers a back action; both the
        /// fragment's GoBack and that back action call HideEnrollment.
        /// </summary>
        public void ShowEnrollment()
        {
            alliedEnrollFragment = new AlliedBillPayEnrollFragment();
            alliedEnrollFragment.GoBack = () => HideEnrollment();            

            var transaction = ChildFragmentManager.BeginTransaction();
            ((LoggedInActivity)Activity).BackActions.Add(() => HideEnrollment());
            transaction.Add(mainView.Id, alliedEnrollFragment, "alliedEnrollFragment");
            transaction.Commit();
        }

        /// <summary>
        /// Removes the last entry in BackActions, relying on it being the one ShowEnrollment added,
        /// and then loads the SSO page whether or not an enrollment fragment was shown.
        /// </summary>
        public void HideEnrollment()
        {
            if (alliedEnrollFragment != null)
            {
                var transaction = ChildFragmentManager.BeginTransaction();
                ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
                transaction.Remove(alliedEnrollFragment);
                transaction.Commit();
            }

            LoadSSOUrl();
        }

        /// <summary>
        /// Shows the spinner, then fetches the URL off the UI thread. After the await, it returns
        /// early if the fragment has been detached, because Activity would then be null.
        /// </summary>
        public async void LoadSSOUrl()
        {
            progressBar.Visibility = ViewStates.Visible;

            var url = "";
            
            await Task.Run(() => url = TransactionManager.GetBillPaySSOUrl());

            if (Activity == null || !IsAdded)
                return;

            if (!string.IsNullOrWhiteSpace(url))
            {
                // A reply containing "http" is loaded as a URL, any other non-blank reply is shown
                // as the error text, and a blank reply gets the generic message.
                if (url.Contains("http"))
                {
                    webView.LoadUrl(url);
                }
                else
                {
                    ((LoggedInActivity)Activity).alertDialog = new Android.App.AlertDialog.Builder(Activity)
                        .SetTitle("Error")
                        .SetMessage(url)
                        .SetNegativeButton("Ok", (act, ev) => { })
                        .Show();
                }
            }
            else
            {
                ((LoggedInActivity)Activity).alertDialog = new Android.App.AlertDialog.Builder(Activity)
                    .SetTitle("Error")
                    .SetMessage("There was a bill pay error. Please try again. If the issue persists, please contact your bank representative.")
                    .SetNegativeButton("Ok", (act, ev) => { })
                    .Show();
            }


            progressBar.Visibility = ViewStates.Gone;

        }

        // Returned from camera
        public override async void OnActivityResult(int requestCode, int resultCode, Android.Content.Intent data)
        {
            // On Ok, the photo comes from the static CameraActivity.JpegData rather than from the
            // intent. It is written to AlliedPhotoPayment.jpg in the cache directory, overwriting
            // any earlier photo, and its file URI is passed to the page. Exceptions are logged
            // rather than rethrown, because an async void override has no caller to receive them.
            try
            {
                if (resultCode == (int)Result.Ok)
                {
                    using (var bmpCheckImage = BitmapFactory.DecodeByteArray(CameraActivity.JpegData, 0, CameraActivity.JpegData.Length))
                    {
                        using (var ms = new MemoryStream())
                        {
                            bmpCheckImage.Compress(Android.Graphics.Bitmap.CompressFormat.Jpeg, 30, ms);
                            var base64Image = Convert.ToBase64String(ms.ToArray());
                        }
                    }

                    var reducedImage = CameraActivity.JpegData;

                    string filename = System.IO.Path.Combine(Activity.CacheDir.AbsolutePath, "AlliedPhotoPayment.jpg");
                    using (var fileOutputStream = new Java.IO.FileOutputStream(filename))
                    {
                        await fileOutputStream.WriteAsync(reducedImage);
                    }

                    var uri = Android.Net.Uri.FromFile(new Java.IO.File(filename));
                    Android.Net.Uri[] uris = new Android.Net.Uri[] { uri };

                    // Cleared so that a later result cannot reuse the same bytes.
                    CameraActivity.JpegData = null;

                    // Hands a one-file array to the page.
                    callBack.OnReceiveValue(uris);
                }
                else if (resultCode == (int)Result.Canceled)
                {
                    // A cancel answers the page with null, so its file input can be used again.
                    TransactionManager.LogError("Error occurred in the Camera Activity: " + CameraActivity.ErrorCode.ToString());
                    CancelFileChooser();
                }

            }
            catch (Exception ex)
            {
                TransactionManager.LogException(ex);
            }
        }

        public void SetCallBack(IValueCallback cb)
        {
            callBack = cb;
        }

        /// <summary>
        /// Answers the page's file chooser with no file, so the page can open it again.
        /// </summary>
        public void CancelFileChooser()
        {
            // The null-conditional covers the case where no callback is pending, and clearing the
            // field afterwards keeps the same callback from being answered twice.
            callBack?.OnReceiveValue(null);
            callBack = null;
        }

        public void TakePhoto()
        {
            // When permission is denied, only the system permission request is made, with request
            // code 3; no photo is taken and the stored callback is left unanswered here.
            if (Context.CheckSelfPermission(Android.Manifest.Permission.Camera) == Permission.Denied)
            {
                Activity.RequestPermissions(new String[] { Android.Manifest.Permission.Camera }, 3);
            }
            else
            {
                try
                {
                    // The static flag on CameraActivity is set before it starts, and calling
                    // StartActivityForResult on the fragment delivers the result to this
                    // fragment's OnActivityResult.
                    CameraActivity.IsPicturePay = true;
                    Intent cameraIntent = new Intent(Activity, typeof(CameraActivity));
                    StartActivityForResult(cameraIntent, 0);
                }
                catch (Exception ex)
                {
                    TransactionManager.LogError("Error starting camera activity: " + ex.Message);
                    TransactionManager.LogException(ex);
                }
            }
        }

    }
}
