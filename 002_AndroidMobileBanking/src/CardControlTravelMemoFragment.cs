/*
 * Shows a card's travel memos in a list loaded off the UI thread, and opens child screens to view
 * one memo or create a new one. The host sets theCard and GoBack; OnCreateView then wires the
 * header and buttons and starts the first load. The details and create fragments are added over
 * this view through the child fragment manager. Each one pushes a matching close action onto the
 * activity's BackActions list, which the matching hide method pops from the end. Both child
 * fragments get LoadTravelMemos as their Refresh callback, so the list can be reloaded when they
 * change data.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using DataAccess;
using DeviceBanking.DTO;

namespace AndroidMobileBanking
{
	public class CardControlTravelMemoFragment : AndroidX.Fragment.App.Fragment 
	{
		/// <summary>
		/// Called by the header back button, so the host must assign it before the button can be
		/// tapped.
		/// </summary>
		public Action GoBack { get; set; }		

		TextView headerTextView;
		ProgressBar progressBar;
		/// <summary>
		/// Passed to GetTravelMemos and to both child fragments; it must be set before
		/// OnCreateView, because loading starts there.
		/// </summary>
		public CardBlock theCard { get; set; }
		ListView listView;
		TextView noTravelMemoMsg;
		ImageButton createTravelMemoBtn;

		View mainView;
		CardControlTravelMemoAdapter adapter;
		CardControlTravelMemoDetailsFragment cardControlTravelMemoDetailsFragment;
		CardControlTravelMemoCreateFragment cardControlTravelMemoCreateFragment;

		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{			
			View view = inflater.Inflate (Resource.Layout.CardControlTravelMemo, container, false);
			view.SetBackgroundColor(Colors.ScreenBackgroundColor);
			mainView = view;

			RelativeLayout header = view.FindViewById<RelativeLayout>(Resource.Id.headerLayout);
			header.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
			headerTextView = view.FindViewById<TextView>(Resource.Id.headerText);
			headerTextView.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));

			ImageButton backPress = view.FindViewById<ImageButton>(Resource.Id.backImageButton);
			backPress.Click += (a, c) => { GoBack(); };
			// The setting is a string, and Boolean.Parse accepts only "true" or "false" (any case)
			// and throws on other text.
			if(Boolean.Parse(Settings.Instance.HeaderIconsLight))
				backPress.SetImageResource(Resource.Drawable.backArrow);
			else
				backPress.SetImageResource(Resource.Drawable.backArrowBlack);
			
			progressBar = view.FindViewById<ProgressBar> (Resource.Id.progressBar);
			noTravelMemoMsg = view.FindViewById<TextView>(Resource.Id.noTravelMemoMsg);
			noTravelMemoMsg.SetTextColor(Colors.AccountCellTextColor);
			createTravelMemoBtn = view.FindViewById<ImageButton>(Resource.Id.createTravelMemoBtn);
			createTravelMemoBtn.Click += (a, c) => {
				ShowTravelMemoCreate();
			};	
			// Only dark mode changes the create button's icon and background; otherwise the
			// layout's defaults stay.
			if(Colors.IsDarkMode)
			{
				createTravelMemoBtn.SetImageResource(Resource.Drawable.addIcon);
				createTravelMemoBtn.SetBackgroundColor(Colors.CellBackgroundColor);
			}
			
			listView = view.FindViewById<ListView>( Resource.Id.travelMemoListView );
			listView.ItemClick += onItemSelected;

			// Runs on every view creation, so returning to this fragment fetches the memos again.
			LoadTravelMemos();

			return view;
		}

		void onItemSelected(object sender, AdapterView.ItemClickEventArgs e)
		{
			// The row index maps straight to the adapter's list; the list is only visible, and so
			// clickable, once an adapter is set.
			TravelMemo item = ((CardControlTravelMemoAdapter)listView.Adapter).GetRow(e.Position); 
			ShowTravelMemoDetails(item);
		}

		public async void LoadTravelMemos()
		{
			progressBar.Visibility = ViewStates.Visible;
			List<TravelMemo> response = new List<TravelMemo>();
			// The fetch runs on a worker thread, and the await resumes on the UI thread, so the
			// view changes below are made on that thread.
			await Task.Run(() => response = TransactionManager.GetTravelMemos(theCard));
			progressBar.Visibility = ViewStates.Gone;

			// An empty result hides the list and shows the no-memo message; any earlier adapter
			// stays attached but hidden.
			if (response.Count > 0)
			{
				adapter = new CardControlTravelMemoAdapter(this.Activity, response);
				listView.Adapter = adapter;
				adapter.NotifyDataSetChanged();

				noTravelMemoMsg.Visibility = ViewStates.Gone;
				listView.Visibility = ViewStates.Visible;
			}
			else
			{
				listView.Visibility = ViewStates.Gone;
				noTravelMemoMsg.Visibility = ViewStates.Visible;
			}			
		}	

		public void ShowTravelMemoDetails(TravelMemo item)
		{
			// A new details fragment is built on each selection, and the field keeps only the
			// newest one for HideTravelMemoDetails.
			cardControlTravelMemoDetailsFragment = new CardControlTravelMemoDetailsFragment();
			cardControlTravelMemoDetailsFragment.GoBack = HideTravelMemoDetails;
			cardControlTravelMemoDetailsFragment.travelMemo = item;
			cardControlTravelMemoDetailsFragment.Refresh = LoadTravelMemos;
			cardControlTravelMemoDetailsFragment.theCard = theCard;

			// The hide action is pushed as the newest back action, so the device back button
			// closes the details first.
			FragmentTransaction transaction = this.ChildFragmentManager.BeginTransaction();
			((LoggedInActivity)this.Activity).BackActions.Add(HideTravelMemoDetails);
			// The root view's id serves as the container, so the details view sits over the list.
			transaction.Add(mainView.Id, cardControlTravelMemoDetailsFragment, "travelMemoDetails");
			transaction.Commit();
		}

		public void HideTravelMemoDetails()
		{
			// Does nothing if the details were never shown.
			if (cardControlTravelMemoDetailsFragment != null)
			{				
				// Pops the last back action, so it relies on the details entry still being on top
				// of the list.
				FragmentTransaction transaction = this.ChildFragmentManager.BeginTransaction();
				((LoggedInActivity)this.Activity).BackActions.RemoveAt(((LoggedInActivity)this.Activity).BackActions.Count - 1);
				transaction.Remove(cardControlTravelMemoDetailsFragment);
				transaction.Commit();
			}
		}
		public void ShowTravelMemoCreate()
		{
			// Built fresh on each tap, so no input from an earlier create screen carries over.
			cardControlTravelMemoCreateFragment = new CardControlTravelMemoCreateFragment();
			cardControlTravelMemoCreateFragment.GoBack = HideTravelMemoCreate;
			cardControlTravelMemoCreateFragment.theCard = theCard;
			cardControlTravelMemoCreateFragment.Refresh = LoadTravelMemos;

			FragmentTransaction transaction = this.ChildFragmentManager.BeginTransaction();
			((LoggedInActivity)this.Activity).BackActions.Add(HideTravelMemoCreate);
			transaction.Add(mainView.Id, cardControlTravelMemoCreateFragment, "travelMemoCreate");
			transaction.Commit();
		}

		public void HideTravelMemoCreate()
		{
			if (cardControlTravelMemoCreateFragment != null)
			{				
				// Like HideTravelMemoDetails, this pops the newest back action, which must be the
				// one ShowTravelMemoCreate pushed.
				FragmentTransaction transaction = this.ChildFragmentManager.BeginTransaction();
				((LoggedInActivity)this.Activity).BackActions.RemoveAt(((LoggedInActivity)this.Activity).BackActions.Count - 1);
				transaction.Remove(cardControlTravelMemoCreateFragment);
				transaction.Commit();
			}
		}
	}
}
