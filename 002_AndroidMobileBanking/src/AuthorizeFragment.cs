/*
 * Lists items awaiting authorization and opens a review screen for the tapped one. OnCreateView
 * styles the header from Settings, wires the menu button and row taps, then starts
 * LoadAuthorizeItems. LoadAuthorizeItems fetches the items on a background task and switches
 * between showing the list and showing an empty message. A tap passes that row's item to
 * ShowAuthorizeReview. That method adds an AuthorizeReviewFragment as a child fragment, registers
 * HideAuthorizeReview as a back action on LoggedInActivity, and gives the review
 * LoadAuthorizeItems as its refresh callback.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using System.Threading.Tasks;
using DeviceBanking.DTO;
using DataAccess;

namespace AndroidMobileBanking
{
    public class AuthorizeFragment : Fragment
    {
      private View mainView { get; set; }
      ProgressBar progressBar { get; set; }
      ListView listView { get; set; }
        TextView messageTextView { get; set; }
        AuthorizeAdapter adapter { get; set; }
        AuthorizeReviewFragment reviewFragment { get; set; }

        #region View & Data Loading
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
        	// Inflate Xml
            var view = inflater.Inflate(Resource.Layout.Authorize, container, false);
			view.SetBackgroundColor(Colors.ScreenBackgroundColor);

      mainView = view;

        	// Setup Screen Header
      RelativeLayout headerView = view.FindViewById<RelativeLayout>(Resource.Id.headerView);
      headerView.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
      TextView headerLabel = view.FindViewById<TextView>(Resource.Id.headerLabel);
      headerLabel.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
      ImageButton MenuButton = view.FindViewById<ImageButton>(Resource.Id.menuButton);
      MenuButton.Click += (s, e) =>
      {
          (Activity as LoggedInActivity).ShowMenu();
      };
        	// Set header burger icon lightness based on settings
        	if (!bool.Parse(Settings.Instance.HeaderIconsLight))
        	{
        		// HeaderIconsLight must parse as true or false. When it is false, the dark burger
        		// icon replaces the layout's default icon.
        		MenuButton.SetImageResource(Resource.Drawable.burger_icon_dark);
        	}

        	// Setup progress bar and messages
		    progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBas);

        	// setup listview
		    listView = view.FindViewById<ListView>(Resource.Id.itemsListView);
            listView.ItemClick += onItemSelected;
		    messageTextView = view.FindViewById<TextView>(Resource.Id.messageTextView);

		    // Loading needs progressBar, listView and messageTextView, which are found above.
		    // Because the method is async void, the view is returned before the items arrive.
		    LoadAuthorizeItems();

            return view;
        }

        void onItemSelected (object sender, AdapterView.ItemClickEventArgs e)
        {
         	AuthorizeItem item = ((AuthorizeAdapter)listView.Adapter).GetRow (e.Position);
            ShowAuthorizeReview(item);
        }

        public async void LoadAuthorizeItems()
        {
            // Show progress
            progressBar.Visibility = ViewStates.Visible;
            List<AuthorizeItem> items = new List<AuthorizeItem>();

            // Items are fetched on a thread-pool thread and written into the captured local; the
            // view updates below run only after the await.
            await Task.Run(() => items = DataAccess.TransactionManager.GetAuthorizeItems() ?? new List<AuthorizeItem>() );

            // The adapter is set before the null check; a null result is replaced by an empty
            // list above so Count is safe when the list view asks for rows.
            adapter = new AuthorizeAdapter(Activity, items);
            listView.Adapter = adapter;
            adapter.NotifyDataSetChanged();

		    // An empty result hides the list and shows the message view instead.
		    if (items == null || items.Count == 0)
		    {
		    	  messageTextView.Visibility = ViewStates.Visible;
		    	  listView.Visibility = ViewStates.Gone;
		    }
		    else
		    {
		    	  messageTextView.Visibility = ViewStates.Gone;
		    	  listView.Visibility = ViewStates.Visible;
		    }
            // Hide progress
            progressBar.Visibility = ViewStates.Gone;
        }

        
        #endregion
        #region AuthorizeReview
        public void ShowAuthorizeReview(AuthorizeItem item)
        {
            reviewFragment = new AuthorizeReviewFragment();
            // The review calls GoBack to close itself and Refresh to reload this list.
            reviewFragment.GoBack = HideAuthorizeReview;
            reviewFragment.Refresh = LoadAuthorizeItems;
            reviewFragment.authorizeItem = item;

            var transaction = this.ChildFragmentManager.BeginTransaction();
            (Activity as LoggedInActivity).BackActions.Add(HideAuthorizeReview);
            // The review is placed in the container whose id is mainView's id, with the tag
            // "authorizeReview".
            transaction.Add(mainView.Id, reviewFragment, "authorizeReview");
            transaction.Commit();
        }

        public void HideAuthorizeReview()
        {
            if (reviewFragment != null)
            {
                var transaction = this.ChildFragmentManager.BeginTransaction();
                (Activity as LoggedInActivity).BackActions.RemoveAt((Activity as LoggedInActivity).BackActions.Count - 1);
                transaction.Remove(reviewFragment);
                transaction.Commit();
            }
        }
        #endregion
    }
}
