/*
 * Shows the user administration screen: a header with a back button to the menu and a list of
 * users loaded from the server. LoadUsers fetches the users on a worker thread and builds a fresh
 * UserAdminAdapter each time, passing itself as the refresh callback.
 */
using System.Collections.Generic;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using DeviceBanking.DTO;

namespace AndroidMobileBanking
{
	public class UserAdminFragment : Fragment
	{
		ProgressBar progressBar { get; set; }
		ListView listView { get; set; }
		UserAdminAdapter adapter { get; set; }

		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate (Resource.Layout.UserAdminLayout, container, false);
			view.SetBackgroundColor (Colors.ScreenBackgroundColor);

			var rlHeader = view.FindViewById<RelativeLayout> (Resource.Id.rl_header);
			rlHeader.SetBackgroundColor (Color.ParseColor (Settings.Instance.HeaderBackgroundColor));

			var tvHeader = view.FindViewById<TextView> (Resource.Id.tv_header);
			tvHeader.SetTextColor (Color.ParseColor (Settings.Instance.HeaderTextColor));

			var ibBackButton = view.FindViewById<ImageButton> (Resource.Id.userAdminBackButton);
			ibBackButton.Click += (a, c) => {
				((LoggedInActivity)Activity).ShowMenu();
			};

			// HeaderIconsLight must be True or False; only the dark-icon case changes the back
			// arrow image.
			if(!bool.Parse(Settings.Instance.HeaderIconsLight))
			{
				ibBackButton.SetImageResource(Resource.Drawable.ic_black_arrow_left_dark);
			}

			progressBar = view.FindViewById<ProgressBar> (Resource.Id.loadingBar);
			listView = view.FindViewById<ListView> (Resource.Id.listView);

			LoadUsers ();

			return view;
		}

		/// <summary>
		/// async void; called at view creation and again by the adapter after a failed lock change,
		/// each call replacing the list's adapter.
		/// </summary>
		public async void LoadUsers(){
			progressBar.Visibility = ViewStates.Visible;

			var users = new List<DeviceBankingUser>{};

			await System.Threading.Tasks.Task.Run(()=>{
				users = DataAccess.TransactionManager.GetUsers();
			});

			// Passing LoadUsers lets the adapter trigger this same reload.
			adapter = new UserAdminAdapter (Activity, users, LoadUsers);

			listView.Adapter = adapter;
			adapter.NotifyDataSetChanged ();

			progressBar.Visibility = ViewStates.Gone;
		}
	}
}
