/*
 * Runs a two-step PIN setup. The first four-character entry from the PinView is held in firstCode,
 * and the second entry must match it. A matching PIN is saved through TransactionManager on a
 * background thread. On success, the username and a login method of "1" are stored in Settings and
 * GoBack is called. The back button clears the pending first entry before returning.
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
	public class PinFragment : Fragment
	{
		string firstCode = "";
		PinView pinView { get; set; }
		Action GoBack { get; set; }
		DisplayMetrics metrics = new DisplayMetrics();

		public PinFragment(Action back)
		{
			GoBack = back;
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View v = inflater.Inflate(Resource.Layout.fragment_pin, container, false);

			Activity.WindowManager.DefaultDisplay.GetMetrics(metrics);


			pinView = v.FindViewById<PinView>(Resource.Id.pinView);

			var LLparams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			// The top margin is a quarter of the screen height, for example 500 px on a 2000 px
			// tall screen.
			LLparams.SetMargins(0, metrics.HeightPixels / 4, 0, 0);


			pinView.SetGravity(GravityFlags.CenterHorizontal);
			pinView.LayoutParameters = LLparams;
			// PinView calls this each time its field reaches four characters.
			pinView.OnPinEntered = OnCodeEntered;

			ImageButton backButton = v.FindViewById<ImageButton>(Resource.Id.backButton);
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
		/// An empty firstCode means the first entry is still awaited. A mismatch keeps firstCode,
		/// so the user repeats only the confirmation. The host activity must be a LoggedInActivity,
		/// or the casts throw InvalidCastException.
		/// </summary>
		public async void OnCodeEntered(string code)
		{
			if (string.IsNullOrEmpty(firstCode))
			{
				firstCode = code;
				pinView.ResetPin();
				Toast.MakeText(Activity, "Please confirm your original pin again.", ToastLength.Long).Show();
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
							Settings.Instance.LoginMethod = "1";

							pinView.ResetPin();
							firstCode = "";
							Toast.MakeText(Activity, "Your pin has been successfully confirmed.", ToastLength.Long).Show();
							GoBack.Invoke();

					}
					else
					{
						pinView.ResetPin();
						Toast.MakeText(Activity, "There was an error saving your pin. Please try again.", ToastLength.Long).Show();
					}

				}
				else
				{
					pinView.ResetPin();
					Toast.MakeText(Activity, "Incorrect Pin: Please confirm your original pin again.", ToastLength.Long).Show();
				}
			}
		}
	}
}
