/*
 * Shows one history item's details: the signed amount, the date and up to three description lines.
 * When the item carries a document id, it fetches that document's images off the UI thread and
 * shows a thumbnail of the front image. Tapping the image area first asks TransactionManager for
 * challenge inputs for the history-detail screen. If any come back, a ChallengeFragment is shown,
 * and its success callback swaps it for the full-image fragment; otherwise the image fragment is
 * shown at once. Each child fragment is added into mainView's id through ChildFragmentManager. It
 * also pushes a close action onto the activity's BackActions, which is popped from the end on
 * removal, so that list acts as a stack.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using DataAccess;
using DeviceBanking.DTO;
using System.Collections.Generic;
using AndroidX.RecyclerView.Widget;
using Android.Graphics.Drawables;
using Android.Graphics;
using Java.IO;
using Android.Provider;
using System.Threading.Tasks;
using Android.Graphics.Pdf;

namespace AndroidMobileBanking
{
    public class AccountHistoryDetailsFragment : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Invoked by the back button, so the host must set it before the user can tap.
        /// </summary>
        public Action GoBack { get; set; }
        /// <summary>
        /// Must be set before OnCreateView runs, because that method calls LoadHistoryItem straight
        /// away.
        /// </summary>
        public HistoryItem historyItem { get; set; }
        TextView balanceTextView { get; set; }
        TextView dateTextView { get; set; }
        TextView description1TextView { get; set; }
        TextView description2TextView { get; set; }
        TextView description3TextView { get; set; }
        RelativeLayout imageLayout { get; set; }
        TextView imageTextView { get; set; }
        ImageView docImageView { get; set; }
        ImageView arrowImageView { get; set; }
        Button imageButton { get; set; }
        ProgressBar progressBar { get; set; }

        ChallengeFragment challengeFragment { get; set; }
        AccountHistoryDetailsImageFragment historyDetailsImageFragment { get; set; }

        View mainView { get; set; }
        /// <summary>
        /// Starts empty and is replaced by GetHistImage's result, which may be null. The image
        /// fragment receives whatever this holds when the button is tapped.
        /// </summary>
        ImgResp theImages = new ImgResp();

        public AccountHistoryDetailsFragment() { }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.accounthistorydetailsfragment, container, false);

            view.SetBackgroundColor(Colors.ScreenBackgroundColor);

            // Kept so child fragments can be added into the container with this view's id.
            mainView = view;

            RelativeLayout topLayout = view.FindViewById<RelativeLayout>(Resource.Id.topLayout);
            topLayout.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));

            TextView accountHeading = view.FindViewById<TextView>(Resource.Id.accountHeading);
            accountHeading.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));

            ImageButton backImageButton = view.FindViewById<ImageButton>(Resource.Id.backImageButton);
            backImageButton.Click += (object sender, EventArgs e) => {
                GoBack();
            };

            // Boolean.Parse accepts only "true" or "false", ignoring case and surrounding white
            // space. Light header icons get the plain back drawable; otherwise the dark one is
            // used.
            if (Boolean.Parse(Settings.Instance.HeaderIconsLight))
            {
                backImageButton.SetImageResource(Resource.Drawable.back);
            }
            else
            {
                backImageButton.SetImageResource(Resource.Drawable.back_dark);
            }

            balanceTextView = view.FindViewById<TextView>(Resource.Id.balanceTextView);
            balanceTextView.SetTextColor(Colors.CurrencyTextColor);
            dateTextView = view.FindViewById<TextView>(Resource.Id.dateTextView);
            dateTextView.SetTextColor(Colors.AccountCellSecondaryTextColor);
            description1TextView = view.FindViewById<TextView>(Resource.Id.description1TextView);
            description1TextView.SetTextColor(Colors.AccountCellTextColor);
            description2TextView = view.FindViewById<TextView>(Resource.Id.description2TextView);
            description2TextView.SetTextColor(Colors.DescriptionSecondaryTextColor);
            description3TextView = view.FindViewById<TextView>(Resource.Id.description3TextView);
            description3TextView.SetTextColor(Colors.DescriptionSecondaryTextColor);

            imageLayout = view.FindViewById<RelativeLayout>(Resource.Id.imageLayout);
            imageTextView = view.FindViewById<TextView>(Resource.Id.imageTextView);
            docImageView = view.FindViewById<ImageView>(Resource.Id.docImageView);
            arrowImageView = view.FindViewById<ImageView>(Resource.Id.arrowImageView);
            imageButton = view.FindViewById<Button>(Resource.Id.imageButton);
            imageButton.Click += async (object sender, EventArgs e) =>
            {
                progressBar.Visibility = ViewStates.Visible;

                List<MultiKeyInput> MKQs = null;

                // The challenge lookup runs on a thread-pool thread. The handler continues after
                // the await and then updates views.
                await Task.Run(() => MKQs = TransactionManager.GetMultiKeyChallengeForScreen(DeviceBanking.DTO.Screen.HIST_DETAIL_SCREEN));
                if (MKQs != null && MKQs.Count > 0)
                {
                    challengeFragment = new ChallengeFragment();

                    var transaction = this.ChildFragmentManager.BeginTransaction();

                    ((LoggedInActivity)Activity).BackActions.Add(delegate {
                        var transaction = ChildFragmentManager.BeginTransaction();
                        ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
                        transaction.Remove(challengeFragment);
                        transaction.Commit();
                    });

                    transaction.Add(mainView.Id, challengeFragment, "challengeFragment");
                    // CommitNow attaches the challenge synchronously, so it is in place before its
                    // inputs are loaded and processed below.
                    transaction.CommitNow();

                    // On success, the challenge's back action is popped and
                    // HideHistoryDetailsImage is pushed in its place, keeping one entry for this
                    // screen. The challenge is then replaced by the image fragment in a single
                    // transaction.
                    challengeFragment.SuccessGoToScreen = () => {
                        historyDetailsImageFragment = new AccountHistoryDetailsImageFragment();
                        historyDetailsImageFragment.GoBack = HideHistoryDetailsImage;
                        historyDetailsImageFragment.theImages = theImages;

                        var trans = this.ChildFragmentManager.BeginTransaction();
                        ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
                        ((LoggedInActivity)Activity).BackActions.Add(HideHistoryDetailsImage);
                        trans.Remove(challengeFragment);
                        trans.Add(mainView.Id, historyDetailsImageFragment, "historyImage");
                        trans.Commit();
                    };

                    challengeFragment.LoadMultiKeyInputs(MKQs);
                    challengeFragment.ProcessInputs();
                    progressBar.Visibility = ViewStates.Gone;
                }
                else
                {
                    // With no challenge inputs, the image fragment is shown directly and its close
                    // action is pushed.
                    progressBar.Visibility = ViewStates.Gone;

                    historyDetailsImageFragment = new AccountHistoryDetailsImageFragment();
                    historyDetailsImageFragment.GoBack = HideHistoryDetailsImage;
                    historyDetailsImageFragment.theImages = theImages;

                    var transaction = this.ChildFragmentManager.BeginTransaction();
                    ((LoggedInActivity)Activity).BackActions.Add(HideHistoryDetailsImage);
                    transaction.Add(mainView.Id, historyDetailsImageFragment, "historyImage");
                    transaction.Commit();
                }
            };
            progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);

            LoadHistoryItem();

            return view;
        }

        /// <summary>
        /// Pops the top back action and removes the image fragment. Both paths that show the image
        /// fragment push HideHistoryDetailsImage last, so the top entry is this fragment's.
        /// </summary>
        public void HideHistoryDetailsImage()
        {
            var transaction = this.ChildFragmentManager.BeginTransaction();

            ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
            transaction.Remove(historyDetailsImageFragment);
            transaction.Commit();
        }

        public async void LoadHistoryItem()
        {
            // Outside the "Amount" group, a negative amount gets a leading "-" before its currency
            // text; in that group the sign is dropped. For example, -12.34 gives "-" plus 12.34
            // formatted with "C" in the current culture.
            if (historyItem.Amount < 0)
            {
                if (historyItem.GroupName != "Amount")
                {
                    balanceTextView.Text = "-" + (historyItem.Amount * -1).ToString("C");
                }
                else
                {
                    balanceTextView.Text = (historyItem.Amount * -1).ToString("C");
                }
            }
            else
            {
                balanceTextView.Text = (historyItem.Amount).ToString("C");
            }

            // Year 1 is the year of a default DateTime, and it is treated as no date. Invisible
            // keeps the date's space in the layout.
            if (historyItem.TranDate.Year != 1)
            {
                dateTextView.Visibility = ViewStates.Visible;
                dateTextView.Text = historyItem.TranDate.ToShortDateString();
            }
            else
            {
                dateTextView.Visibility = ViewStates.Invisible;
            }

            description1TextView.Text = historyItem.Description;
            // Description lines that are null or empty are removed with Gone. Otherwise they show
            // their text.
            if (String.IsNullOrEmpty(historyItem.DescriptionLine2))
            {
                description2TextView.Visibility = ViewStates.Gone;
            }
            else
            {
                description2TextView.Text = historyItem.DescriptionLine2;
            }
            if (String.IsNullOrEmpty(historyItem.DescriptionLine3))
            {
                description3TextView.Visibility = ViewStates.Gone;
            }
            else
            {
                description3TextView.Text = historyItem.DescriptionLine3;
            }


            // A DocID of "0" or "" means there is no document, so the image area keeps its
            // layout-defined visibility.
            if (historyItem.DocID != "0" && historyItem.DocID != "")
            {
                ((LoggedInActivity)Activity).ShowProgressDialog("Processing...");

                // The progress dialog covers the lookup, which runs off the UI thread. theImages
                // is overwritten with the result.
                await Task.Run(() => theImages = TransactionManager.GetHistImage(historyItem.DocID));

                ((LoggedInActivity)Activity).HideProgressDialog();

                // The image area is shown only when both the response and its front image are
                // non-null.
                if (theImages != null)
                {
                    if (theImages.FrontImage != null)
                    {
                        imageLayout.Visibility = ViewStates.Visible;
                        Bitmap image = AndroidMobileBanking.StringToBitmap(theImages.FrontImage);
                        BitmapDrawable drawable = new BitmapDrawable(Resources, image);
                        docImageView.SetImageDrawable(drawable);
                    }
                    else
                    {
                        imageLayout.Visibility = ViewStates.Gone;
                    }
                }
                else
                {
                    imageLayout.Visibility = ViewStates.Gone;
                }
            }
        }
    }
}
