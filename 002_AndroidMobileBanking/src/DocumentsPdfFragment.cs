/*
 * Shows one document as a PDF. LoadPdf downloads the document's base64 text by ID on a background
 * thread, decodes it and renders it in the PDFView. The download button is enabled only after a
 * successful load. It opens a child DownloadWarningFragment with the decoded bytes and a file name
 * built from the header text. Showing the warning pushes HideWarning onto the activity's
 * BackActions and hiding it pops the last entry. document and GoBack must be set before the view
 * is created.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android;
using Android.Content;

using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;

using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Com.Github.Barteksc.Pdfviewer;

using bd = DataAccess.TransactionManager;
using dl = DeviceBanking.DTO;

using AndroidMobileBanking;

namespace AndroidMobileBanking
{
    public class DocumentsPdfFragment : Fragment
    {

        public Action GoBack { get; set; }

        private View mainView { get; set; }
        private RelativeLayout headerLayout { get; set; }
        private TextView headerTextView { get; set; }
        private PDFView pdfView { get; set; }
        private ProgressBar progressBar { get; set; }
        private Button downloadButton { get; set; }

        /// <summary>
        /// Read by LoadPdf for Name, MaskedAccountNumber and ID, so it must be set before
        /// OnCreateView runs.
        /// </summary>
        public dl.DocumentListItem document { get; set; }
        /// <summary>
        /// The base64 text of the last download, which ShowWarning decodes again to get bytes for
        /// saving.
        /// </summary>
        private string base64 { get; set; }

        private DownloadWarningFragment warningFragment { get; set; }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.documents_pdf, container, false);
            view.SetBackgroundColor(Colors.ScreenBackgroundColor);

            this.mainView = view;
            this.headerLayout = view.FindViewById<RelativeLayout>(Resource.Id.documents_pdf_main);
            this.headerLayout.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
            this.headerTextView = view.FindViewById<TextView>(Resource.Id.header_documents_pdf);
            this.headerTextView.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));

            var backButton = view.FindViewById<ImageButton>(Resource.Id.header_documents_pdf_back);
            backButton.Click += delegate
            {
                GoBack();
            };
            this.progressBar = view.FindViewById<ProgressBar>(Resource.Id.documents_pdf_progress);

            this.pdfView = view.FindViewById<PDFView>(Resource.Id.documents_pdfView);

            this.downloadButton = view.FindViewById<Button>(Resource.Id.pdf_document_download);
            downloadButton.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
            downloadButton.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
            downloadButton.Click += delegate
            {
                ShowWarning();
            };

            if (bool.Parse(Settings.Instance.HeaderIconsLight))
            {
                backButton.SetImageResource(Resource.Drawable.back_icon);
            }
            else
            {
                backButton.SetImageResource(Resource.Drawable.back_icon_dark);
            }

            LoadPdf();

            return view;
        }

        public async void LoadPdf()
        {
            // Stays disabled unless downloading, decoding and rendering all succeed, so a failed
            // load leaves it off.
            this.downloadButton.Enabled = false;
            var name = string.IsNullOrEmpty(document.Name) ? "No Name" : document.Name;
            var maskedAccount = string.IsNullOrEmpty(document.MaskedAccountNumber) ? "" : document.MaskedAccountNumber;
            // For example, Name "Tax Form" with "****1234" gives "Tax Form ****1234". An empty
            // name gives "No Name " with a trailing space.
            this.headerTextView.Text = name + " " + maskedAccount;

            this.progressBar.Visibility = ViewStates.Visible;
            try
            {
                // Task.Run keeps the download off the UI thread, and the await resumes on the UI
                // context for the view updates that follow.
                await Task.Run(() => base64 = bd.DownloadDocument(document.ID));
                // Invalid base64 throws FormatException and a null string throws
                // ArgumentNullException. Both are caught below along with download errors.
                byte[] bytes = Convert.FromBase64String(base64);
                pdfView.FromBytes(bytes).EnableAnnotationRendering(true).Load();
                this.downloadButton.Enabled = true;
            }
            catch (Exception)
            {
                // The fragment may have been detached while the download ran, and Toast needs a
                // live context.
                if (this.Activity != null)
                {
                    Toast.MakeText(this.Activity, "Unable to load the document.", ToastLength.Long).Show();
                }
            }
            finally
            {
                // Runs on both success and failure, so the spinner never stays up after LoadPdf
                // finishes.
                this.progressBar.Visibility = ViewStates.Gone;
            }
        }

        public void ShowWarning()
        {
            // Each tap creates a new warning fragment, and the field keeps only the latest one.
            this.warningFragment = new DownloadWarningFragment();
            this.warningFragment.GoBack = HideWarning;
            this.warningFragment.pdfBytes = Convert.FromBase64String(base64);
            // Slashes become dashes and spaces are removed. A header of "Tax Form 1/2 ****1234"
            // gives "Document--TaxForm1-2****1234.pdf".
            this.warningFragment.fileName = "Document--" + this.headerTextView.Text.Replace("/", "-").Replace(" ", "") + ".pdf";
            this.warningFragment.isFromStatement = false;
            var fragment = this.ChildFragmentManager.BeginTransaction();
            ((LoggedInActivity)this.Activity).BackActions.Add(HideWarning);
            fragment.Add(this.mainView.Id, this.warningFragment, "warningFragment");
            fragment.Commit();
        }

        /// <summary>
        /// Pops whatever BackActions entry is last, which assumes HideWarning is still on top, and
        /// then removes the warning fragment.
        /// </summary>
        public void HideWarning()
        {
            if (this.warningFragment != null)
            {
                var fragment = this.ChildFragmentManager.BeginTransaction();
                ((LoggedInActivity)this.Activity).BackActions.RemoveAt(((LoggedInActivity)this.Activity).BackActions.Count - 1);
                fragment.Remove(this.warningFragment);

                fragment.Commit();
            }
        }

        /// <summary>
        /// Forwards to the current warning fragment, so ShowWarning must have run first; otherwise
        /// warningFragment is null.
        /// </summary>
        public void PermissionsCheckDownloadPdf()
        {
            this.warningFragment.DownloadPdf();
        }
    }
}
