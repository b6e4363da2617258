/*
 * Top-level list of the user's email addresses. LoadEmailAddresses fetches pairings with
 * TransactionManager.GetEmailAddresses on a background task and binds them through
 * ChangeEmailAdapter. Tapping a row adds ChangeEmailDetailsFragment over this view and pushes a
 * hide action onto the activity's BackActions. When the details screen reports a change, a reload
 * starts before the details screen is removed.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Fragment.App;

using DataAccess;
using DeviceBanking.DTO;

namespace AndroidMobileBanking
{
	public class ChangeEmailFragment : Fragment
	{
		/// <summary>
		/// Supplied by the owner and called only from the back button, so it must be set before
		/// that button is tapped.
		/// </summary>
		public Action GoBack { get; set; }

		View mainView { get; set; }
		/// <summary>
		/// Reused for every row; each open replaces its GoBack and pairing.
		/// </summary>
		ChangeEmailDetailsFragment changeEmailDetailsFragment;

		ProgressBar progressBar { get; set; }
		ListView listView { get; set; }
		ChangeEmailAdapter adapter { get; set; }

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.ChangeEmailFragment, container, false);
			view.SetBackgroundColor(Colors.ScreenBackgroundColor);
			mainView = view;

			var headerView = view.FindViewById<RelativeLayout>(Resource.Id.relativeLayoutNavigationBar);
			headerView.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));

			var headerTextView = view.FindViewById<TextView>(Resource.Id.textViewHeader);
			headerTextView.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));

			var backButton = view.FindViewById<ImageButton>(Resource.Id.imageButtonBack);
			backButton.Click += (a, c) =>
			{
				GoBack();
			};

			progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBarWorking);

			listView = view.FindViewById<ListView>(Resource.Id.listView);
			listView.ItemClick += onItemSelected;
			
			if (Colors.IsDarkMode)
			{
				listView.SetBackgroundResource(Resource.Drawable.white_rounded_corner_border);
			}

			if (bool.Parse(Settings.Instance.HeaderIconsLight))
			{
				backButton.SetImageResource(Resource.Drawable.arrow_left_light_background);
			}
			else
			{
				backButton.SetImageResource(Resource.Drawable.arrow_left_dark_background);
			}

			LoadEmailAddresses();

			return view;
		}

		public async void LoadEmailAddresses()
		{
			progressBar.Visibility = ViewStates.Visible;
			var pairings = await Task.Run(() => TransactionManager.GetEmailAddresses());
			// Each load builds a new adapter and replaces the list's previous one.
			adapter = new ChangeEmailAdapter(Activity, pairings);
			listView.Adapter = adapter;
			adapter.NotifyDataSetChanged();
			progressBar.Visibility = ViewStates.Gone;
		}

		void onItemSelected(object sender, AdapterView.ItemClickEventArgs e)
		{
			// The tapped position indexes straight into the adapter's list, because GetItem yields
			// no object.
			var pairing = (listView.Adapter as ChangeEmailAdapter).GetRow(e.Position);
			ShowChangeEmailDetails(pairing);
		}

		public void ShowChangeEmailDetails(EmailAddressPairing pairing)
		{
			if (changeEmailDetailsFragment == null)
			{
				changeEmailDetailsFragment = new ChangeEmailDetailsFragment();
			}

			// Because GoBack is an Action<bool>, this picks the bool overload.
			changeEmailDetailsFragment.GoBack = HideChangeEmailDetails;
			changeEmailDetailsFragment.emailAddressPairing = pairing;

			FragmentTransaction childFragTrans = FragmentManager.BeginTransaction();
			((LoggedInActivity)Activity).BackActions.Add(HideChangeEmailDetails);
			childFragTrans.Add(mainView.Id, changeEmailDetailsFragment, "changeEmailDetailsFragment");
			childFragTrans.Commit();
		}
		/// <summary>
		/// The parameterless overload is the one pushed onto BackActions for the system back; it
		/// pops the last back action and removes the details screen.
		/// </summary>
		public void HideChangeEmailDetails()
		{
			FragmentTransaction childFragTrans = FragmentManager.BeginTransaction();
			((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
			childFragTrans.Remove(changeEmailDetailsFragment);
			childFragTrans.Commit();
		}

		/// <summary>
		/// Called by the details screen. True starts a reload first, and it is not awaited, so
		/// removal goes ahead while the fetch runs. In both cases the last back action is popped
		/// and the details fragment removed.
		/// </summary>
		public void HideChangeEmailDetails(bool refreshEmail)
		{
			if (refreshEmail)
			{
				LoadEmailAddresses();
			}

			FragmentTransaction childFragTrans = FragmentManager.BeginTransaction();
			((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
			childFragTrans.Remove(changeEmailDetailsFragment);
			childFragTrans.Commit();
		}
	}
}
