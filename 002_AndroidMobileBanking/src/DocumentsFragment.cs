/*
 * Lists documents fetched from TransactionManager.GetDocuments and opens a chosen one in a child
 * DocumentsPdfFragment that is added over this view. LoadTaxDocuments runs when the view is
 * created. It fetches on a background thread and then either fills the RecyclerView through a
 * TaxDocumentsAdapter or shows a message. A tap goes from the adapter's callback to onItemSelected
 * and then to ShowStatementPdf, which pushes HideStatementPdf onto the activity's BackActions.
 * HideStatementPdf pops the last entry, so the two calls must stay paired.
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

using bd = DataAccess.TransactionManager;
using dl = DeviceBanking.DTO;

using AndroidMobileBanking;

namespace AndroidMobileBanking
{
    public class DocumentsFragment : Fragment
    {

        private View mainView { get; set; }

        private RelativeLayout headerLayout { get; set; }
        private TextView headerTextView { get; set; }

        private ProgressBar progressBar { get; set; }
        private RecyclerView recyclerView { get; set; }
        private TextView messageTextView { get; set; }
        private TaxDocumentsAdapter adapter { get; set; }

        /// <summary>
        /// Created on the first selection and reused afterwards. Its document and GoBack are
        /// reassigned on every display.
        /// </summary>
        private DocumentsPdfFragment pdfFragment { get; set; }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.documents, container, false);
            view.SetBackgroundColor(Colors.ScreenBackgroundColor);

            this.mainView = view;

            this.headerLayout = view.FindViewById<RelativeLayout>(Resource.Id.documents_main);
            this.headerLayout.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
            this.headerTextView = view.FindViewById<TextView>(Resource.Id.header_documents_textview);
            this.headerTextView.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));

            var menuButton = view.FindViewById<ImageButton>(Resource.Id.header_menu_button);
            menuButton.Click += delegate
            {
                ((LoggedInActivity)this.Activity).ShowMenu();
            };
            // The setting is a string, so bool.Parse throws on anything other than true or false.
            // The dark menu icon is used only when header icons are not light.
            if (!bool.Parse(Settings.Instance.HeaderIconsLight))
            {
                menuButton.SetImageResource(Resource.Drawable.navigation_textColor_icon);
            }

            progressBar = view.FindViewById<ProgressBar>(Resource.Id.documents_progress);

            recyclerView = view.FindViewById<RecyclerView>(Resource.Id.documents_recycler_view);
            // Tells the RecyclerView that its own size does not change with the adapter's
            // contents.
            recyclerView.HasFixedSize = true;
            recyclerView.AddItemDecoration(new DividerItemDecoration(recyclerView.Context, DividerItemDecoration.Vertical));

            messageTextView = view.FindViewById<TextView>(Resource.Id.documents_message);
            messageTextView.SetTextColor(Colors.BlackWhiteTextColor);

            LoadTaxDocuments();

            return view;
        }

        private void onItemSelected(dl.DocumentListItem item)
        {
            ShowStatementPdf(item);
        }

        /// <summary>
        /// Being async void, it cannot be awaited by callers. The code after the await resumes on
        /// the UI thread's context, so it can touch the views directly.
        /// </summary>
        public async void LoadTaxDocuments()
        {
            this.progressBar.Visibility = ViewStates.Visible;

            List<dl.DocumentListItem> documents = null;
            await Task.Run(() => documents = bd.GetDocuments());

            // A null list and an empty list both take the message branch.
            if (documents != null && documents.Count > 0)
            {
                this.adapter = new TaxDocumentsAdapter(documents, onItemSelected);
                this.recyclerView.SetAdapter(adapter);
                // The layout manager is attached only when documents exist, together with the new
                // adapter.
                this.recyclerView.SetLayoutManager(new LinearLayoutManager(this.Activity));
                this.adapter.NotifyDataSetChanged();
                this.recyclerView.Visibility = ViewStates.Visible;
                this.messageTextView.Visibility = ViewStates.Gone;
            } else
            {
                this.messageTextView.Text = "You currently have no available documents.";
                this.recyclerView.Visibility = ViewStates.Gone;
                this.messageTextView.Visibility = ViewStates.Visible;
            }

            this.progressBar.Visibility = ViewStates.Gone;
        }

        public void ShowStatementPdf(dl.DocumentListItem document)
        {
            try
            {
                if(this.pdfFragment == null)
                {
                    this.pdfFragment = new DocumentsPdfFragment();
                }
                this.pdfFragment.GoBack = HideStatementPdf;
                this.pdfFragment.document = document;
                var fragment = this.ChildFragmentManager.BeginTransaction();
                ((LoggedInActivity)this.Activity).BackActions.Add(HideStatementPdf);
                // Adds the child into the container whose id is that of this fragment's inflated
                // root view.
                fragment.Add(this.mainView.Id, this.pdfFragment, "pdfTaxFragment");
                fragment.Commit();
            } catch (Exception)
            {
            }
        }

        /// <summary>
        /// Removes the last BackActions entry whatever it is, then detaches the PDF fragment but
        /// keeps the reference for reuse.
        /// </summary>
        public void HideStatementPdf()
        {
            if (this.pdfFragment != null)
            {
                var fragment = this.ChildFragmentManager.BeginTransaction();
                ((LoggedInActivity)this.Activity).BackActions.RemoveAt(((LoggedInActivity)this.Activity).BackActions.Count - 1);
                fragment.Remove(this.pdfFragment);
                
                fragment.Commit();
            }
        }

        /// <summary>
        /// Forwards to the PDF fragment, so it works only after a document has been shown at least
        /// once; before that pdfFragment is null.
        /// </summary>
        public void PermissionsCheckDownloadPdf()
        {
            this.pdfFragment.PermissionsCheckDownloadPdf();
        }
    }
}
