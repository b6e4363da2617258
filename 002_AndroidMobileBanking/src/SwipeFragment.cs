/*
 * Runs a two-step swipe-pattern setup on top of a SwipeView. The first completed pattern is kept
 * in firstCode, and the second must match before the code is saved with
 * TransactionManager.SavePin. On success, the username and a login method of "2" are stored in
 * Settings and GoBack returns to the host. The back button clears the pending first pattern.
 * OnTouch lets the host forward motion events into the SwipeView.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using DataAccess;
using DeviceBanking.DTO;
using AndroidX.Transitions;
using AndroidX.Core.View;
using AndroidX.Core.Content;
using Android.Util;
using Android.Content.Res;
using Android.Graphics;


namespace AndroidMobileBanking
{
	public class SwipeFragment : Fragment
	{
		string firstCode = "";
		SwipeView swipeView { get; set; }
		Action GoBack { get; set; }
		DisplayMetrics metrics = new DisplayMetrics();

		public SwipeFragment(Action back)
		{
			GoBack = back;
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View v = inflater.Inflate(Resource.Layout.fragment_swipe, container, false);

			Activity.WindowManager.DefaultDisplay.GetMetrics(metrics);


			swipeView = v.FindViewById<SwipeView>(Resource.Id.swipeView);

			var LLparams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			LLparams.SetMargins(0, metrics.HeightPixels / 4, 0, 0);

			swipeView.LayoutParameters = LLparams;
			swipeView.OnSwipeComplete = OnCodeEntered;

			ImageButton backButton = v.FindViewById<ImageButton>(Resource.Id.swipe_backButton);
			backButton.Click += (a, c) =>
			{
				firstCode = "";
				GoBack.Invoke();
			};

			if (!(Boolean.Parse(Settings.Instance.LoginIconsLight)))
			{
				backButton.SetImageResource(Resource.Drawable.back);
			}

			return v;
		}

		/// <summary>
		/// A pattern arrives as the visited node numbers in order, for example "1593". A mismatch
		/// keeps firstCode, so only the confirmation is repeated. SwipeView calls ResetSwipe itself
		/// after this callback, so the nodes are cleared on every outcome. The host must be a
		/// LoggedInActivity for the casts to succeed.
		/// </summary>
		public async void OnCodeEntered(string code)
		{
			if (string.IsNullOrEmpty(firstCode))
			{
				firstCode = code;
				swipeView.ResetSwipe();
				Toast.MakeText(Activity, "Please confirm your original pattern again.", ToastLength.Long).Show();
			}
			else
			{
				if (firstCode == code)
				{
					((LoggedInActivity)Activity).ShowProgressDialog();
					var success = await Task.Run(() => TransactionManager.SavePin(code));
					((LoggedInActivity)Activity).HideProgressDialog();
					if (success)
					{
						Settings.Instance.Username = TransactionManager.UserName;
						Settings.Instance.LoginMethod = "2";
						Toast.MakeText(Activity, "Your swipe pattern has been successfully confirmed.", ToastLength.Long).Show();
						GoBack.Invoke();

					}
					else
					{
						swipeView.ResetSwipe();
						Toast.MakeText(Activity, "There was an error saving your pattern. Please try again.", ToastLength.Long).Show();
					}

				}
				else
				{
					Toast.MakeText(Activity, "Incorrect Pattern: Please confirm your original pattern again.", ToastLength.Long).Show();
				}
			}
		}

		/// <summary>
		/// swipeView is null until OnCreateView has run, so events arriving earlier are dropped.
		/// </summary>
		public void OnTouch(MotionEvent me)
		{
			if (swipeView != null)
			{
				swipeView.OnTouch(me);
			}
		}
	}
}
