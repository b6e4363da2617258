/*
 * Displays one statement or notice as a PDF and lets the user save it through a warning screen.
 * The host sets accountId and either statement or notice before the view is created, because
 * OnCreateView ends by calling LoadPdf. LoadPdf takes the statement path whenever statement is
 * non-null and the notice path otherwise. It downloads the document as Base64 text on a background
 * task, decodes it into the PDF viewer and keeps the text in base64 for the download. The download
 * button opens DownloadWarningFragment as a child fragment and registers HideWarning with the host
 * activity's back actions, so Back closes it.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using DataAccess;
using DeviceBanking.DTO;
using Java.IO;
using Java.Lang;
using Com.Github.Barteksc.Pdfviewer;
using static AndroidMobileBanking.AndroidMobileBanking;

namespace AndroidMobileBanking
{
    public class AccountStatementsPdfFragment : Fragment
    {
        public Action GoBack { get; set; }
        View mainView { get; set; }

        RelativeLayout headerLayout { get; set; }
        TextView headerTextView { get; set; }

        PDFView pdfView { get; set; }
        ProgressBar progressBar { get; set; }
        Button downloadButton { get; set; }

        public int accountId { get; set; }
        public Statement statement { get; set; }
        public Notice notice { get; set; }
        /// <summary>
        /// Base64 text of the loaded PDF; LoadPdf sets it and ShowWarning decodes it again.
        /// </summary>
        string base64 { get; set; }

        DownloadWarningFragment warningFragment { get; set; }

        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.AccountStatementPdf, container, false);
            view.SetBackgroundColor(Colors.ScreenBackgroundColor);

            mainView = view;

            headerLayout = view.FindViewById<RelativeLayout>(Resource.Id.pdfHeader);
            headerLayout.SetBackgroundColor(ParseColor(Settings.Instance.HeaderBackgroundColor));

            var backButton = view.FindViewById<ImageButton>(Resource.Id.pdfBackButton);
            backButton.Click += (sender, e) => {
                GoBack();
            };

            headerTextView = view.FindViewById<TextView>(Resource.Id.titleTextView);
            headerTextView.SetTextColor(ParseColor(Settings.Instance.HeaderTextColor));

            progressBar = view.FindViewById<ProgressBar>(Resource.Id.downloadprogressBar);

            pdfView = view.FindViewById<PDFView>(Resource.Id.pdfView);

            downloadButton = view.FindViewById<Button>(Resource.Id.downloadButton);
            downloadButton.SetTextColor(ParseColor(Settings.Instance.HeaderTextColor));

            // The button's background must be a GradientDrawable for this cast, so its fill can
            // take the header colour.
            GradientDrawable shape = (GradientDrawable)downloadButton.Background;
            shape.SetColor(ParseColor(Settings.Instance.HeaderBackgroundColor));

            downloadButton.Click += (sender, e) => {
                ShowWarning();
            };

            LoadPdf();

            return view;
        }

        public async void LoadPdf()
        {
            if(statement != null) {
            
            // The button stays disabled until the PDF has been decoded and handed to the viewer,
            // so it cannot open the warning before a document has loaded.
            downloadButton.Enabled = false;

            headerTextView.Text = statement.EndDate.HasValue ? statement.StartDate.ToShortDateString() + " to " + statement.EndDate.Value.ToShortDateString() : statement.StartDate.ToShortDateString();

            progressBar.Visibility = ViewStates.Visible;

            string url = "";
                await System.Threading.Tasks.Task.Run(() => url = TransactionManager.GetStatementUrl(accountId, statement.ID));

            try {
            await System.Threading.Tasks.Task.Run(() => base64 = TransactionManager.DownloadStatement(accountId, statement.ID));

			progressBar.Visibility = ViewStates.Gone;

			byte[] pdfAsBytes = Convert.FromBase64String(base64);
            pdfView.FromBytes(pdfAsBytes).EnableAnnotationRendering(true).Load();

                downloadButton.Enabled = true;
            } catch (System.Exception) {
                progressBar.Visibility = ViewStates.Gone;
            }
			} else {
				downloadButton.Enabled = false;

				headerTextView.Text = notice.Title;

				progressBar.Visibility = ViewStates.Visible;

            try {
                // Notices are looked up by their GfraCd and BranchNr rather than by account and
                // ID.
                await System.Threading.Tasks.Task.Run(() => base64 = TransactionManager.DownloadNotice(notice.GfraCd, notice.BranchNr));

                byte[] pdfAsBytes = Convert.FromBase64String(base64);
				pdfView.FromBytes(pdfAsBytes).EnableAnnotationRendering(true).Load();
				downloadButton.Enabled = true;
            } catch (System.Exception) {
            }

				// The progress bar is hidden after the try block, so it goes away on success and
				// on failure alike.
				progressBar.Visibility = ViewStates.Gone;
			}
		}

        public void ShowWarning()
        {
            warningFragment = new DownloadWarningFragment();

            warningFragment.GoBack = HideWarning;
            // The PDF is decoded again from the stored Base64, giving the warning fragment a
            // freshly built byte array.
            warningFragment.pdfBytes = Convert.FromBase64String(base64);
            if (statement != null) {
                // The file name comes from the header text, with slashes turned into hyphens and
                // spaces removed. For example, a header "A/B to C/D" gives
                // "OnlineStatement--A-BtoC-D.pdf".
                warningFragment.fileName = "OnlineStatement--" + headerTextView.Text.Replace("/", "-").Replace(" ", "") + ".pdf";
            } else {
                warningFragment.fileName = "Notice--" + headerTextView.Text.Replace("/", "-").Replace(" ", "") + ".pdf";
            }
            warningFragment.isFromStatement = true;

            FragmentTransaction trans = ChildFragmentManager.BeginTransaction();
            ((LoggedInActivity)Activity).BackActions.Add(HideWarning);
            // HideWarning is pushed onto the activity's BackActions as the fragment is added.
            // Because HideWarning pops the last entry, each show must be matched by exactly one
            // hide.
            trans.Add(mainView.Id, warningFragment, "warningFragment");
            trans.Commit();
        }

        public void HideWarning()
        {
            if (warningFragment != null)
            {
                FragmentTransaction trans = ChildFragmentManager.BeginTransaction();
                ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
                trans.Remove(warningFragment);
                trans.Commit();
            }
        }

        public void PermissionsCheckDownloadPdf()
        {
            // Requires ShowWarning to have run first, since it uses the warning fragment that
            // method creates.
            warningFragment.DownloadPdf();
        }
    }
}
