/*
 * Shows a warning before saving a PDF held in memory to the public Downloads folder. The host sets
 * pdfBytes, fileName, isFromStatement and GoBack. The back and cancel buttons just call GoBack,
 * while the download button runs DownloadPdf. On API 29 and below, DownloadPdf first needs write
 * access to external storage; if access is denied, it requests it and stops, leaving the retry to
 * the activity. Above API 29 it writes without checking. A write that succeeds shows a toast and
 * closes the screen, while any exception shows an error toast and leaves the screen open.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Android.Net;
using Java.IO;
using System.IO;

namespace AndroidMobileBanking
{
    public class DownloadWarningFragment : Fragment
    {
        public Action GoBack { get; set; }
        public byte[] pdfBytes { get; set; }
        public string fileName { get; set; }
        /// <summary>
        /// Chooses the permission request code in DownloadPdf, 5 when true and 6 when false.
        /// </summary>
        public bool isFromStatement { get; set; }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.DownloadWarning, container, false);

            ImageButton backButton = view.FindViewById<ImageButton>(Resource.Id.backButton);
            backButton.Click += (s, e) =>
            {
                GoBack();
            };

            Button downloadButton = view.FindViewById<Button>(Resource.Id.downloadButton);
            downloadButton.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
            downloadButton.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
            downloadButton.Click += (s, e) =>
            {
                DownloadPdf();
            };

            Button cancelButton = view.FindViewById<Button>(Resource.Id.cancelButton);
            cancelButton.Click += (s, e) =>
            {
                GoBack();
            };

            // Only dark mode recolors the body, title and disclaimer; light mode keeps the
            // layout's own colors.
            if (Colors.IsDarkMode)
            {
                RelativeLayout bodyView = view.FindViewById<RelativeLayout>(Resource.Id.bodyView);
                TextView titleTextView = view.FindViewById<TextView>(Resource.Id.titleTextView);
                TextView subDisclaimerTextView = view.FindViewById<TextView>(Resource.Id.subDisclaimerTextView);
                bodyView.SetBackgroundColor(Colors.CellBackgroundColor);
                titleTextView.SetTextColor(Colors.AccountCellTextColor);
                subDisclaimerTextView.SetTextColor(Colors.BlackWhiteTextColor);
            }

            return view;
        }

        public async void DownloadPdf()
        {
            if ((int)Android.OS.Build.VERSION.SdkInt <= 29)
            {
                if (Context.CheckSelfPermission(Android.Manifest.Permission.WriteExternalStorage) == Android.Content.PM.Permission.Denied)
                {
                    // Request code 5 (statements) or 6 (documents) goes to the activity's permission
                    // result, which downloads again through the screen that asked.
                    Activity.RequestPermissions(new string[] { Android.Manifest.Permission.WriteExternalStorage },
                                          isFromStatement ? 5 : 6);
                    return;
                }
            }

            // The array reference is taken before the await, and the background write uses this
            // local.
            var bytes = pdfBytes;

            try
            {
                // The PDF subfolder of Downloads is created on first use; Mkdirs also creates any
                // missing parent folders.
                Java.IO.File pdfDirectory = new Java.IO.File(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads) + "/PDF");
                if (!pdfDirectory.Exists())
                {
                    pdfDirectory.Mkdirs();
                }

                // For a fileName of "statement.pdf" the target is PDF/statement.pdf inside the
                // public Downloads folder, and WriteAllBytes overwrites any existing file with
                // that name.
                var path = Path.Combine(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).ToString() + "/PDF/", fileName);
                // The write runs on a thread-pool thread. The toast and GoBack follow only if it
                // finishes without throwing.
                await System.Threading.Tasks.Task.Run(() => System.IO.File.WriteAllBytes(path, bytes));
                
                Android.Widget.Toast.MakeText(Activity, "Downloading...", ToastLength.Long).Show();
                GoBack();
            }
            catch (Exception)
            {
                // A failed folder creation or write of any kind ends up here, and the screen stays
                // open so the user can try again.
                Android.Widget.Toast.MakeText(Activity, "Error downloading, please try again.", ToastLength.Long).Show();
            }
        }
    }
}
