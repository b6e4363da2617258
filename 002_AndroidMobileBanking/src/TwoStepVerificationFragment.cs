/*
 * Lets a user register an authenticator: it fetches a verification key, shows it for copying, and
 * checks a typed one-time code against it. OnCreateView wires the controls and starts
 * GetTwoStepVerificationKey; the key label then serves as the source for both the clipboard copy
 * and the verification call, after its prefix is stripped. A successful check, or a key reply of
 * REGISTERED, hides the entry area and save button and shows the success message.
 */
using System;
using System.Threading.Tasks;
using Android;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace AndroidMobileBanking
{
	public class TwoStepVerificationFragment : Fragment
	{
		ProgressBar progressBar { get; set; }
		Button saveButton { get; set; }
		TextView keyTextView { get; set; }
		EditText otpEditText { get; set; }
		RelativeLayout rl_twoStepVerificationBody { get; set; }
		TextView successTextView { get; set; }

		public Action GoBack {get; set;}

		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate (Resource.Layout.TwoStepVerification, container, false);
			view.SetBackgroundColor (Colors.ScreenBackgroundColor);

			var rlHeader = view.FindViewById<RelativeLayout>(Resource.Id.rl_header);
			rlHeader.SetBackgroundColor(Color.ParseColor(Settings.Instance.HeaderBackgroundColor));

			progressBar = view.FindViewById<ProgressBar> (Resource.Id.loadingBar);

			var backImage = view.FindViewById<ImageButton> (Resource.Id.twoStepVerificationBackButton);
			backImage.Click += (a, c) => {
				GoBack();
			};

			saveButton = view.FindViewById<Button> (Resource.Id.saveButton);
			// The handler runs only after OnCreateView finishes, so keyTextView, otpEditText and
			// the fields assigned further down are set by then.
			saveButton.Click += async (a, c) => {
				progressBar.Visibility = ViewStates.Visible;
				// The key is read back from the label: "Key: AB CD" becomes "ABCD" once the prefix
				// and all spaces are removed, and is sent with the typed code on a worker thread.
				var verifiedSuccessful = await Task.Run(()=>
					DataAccess.TransactionManager.CheckOTPWithKey(keyTextView.Text.Replace("Key:","").Replace(" ",""), otpEditText.Text));

				// A failed check leaves the form visible and stores the error dialog in
				// LoggedInActivity's alertDialog field.
				if(verifiedSuccessful)
				{
					rl_twoStepVerificationBody.Visibility = ViewStates.Gone;
					saveButton.Visibility = ViewStates.Gone;
					successTextView.Visibility = ViewStates.Visible;
				}
				else
				{
					((LoggedInActivity)Activity).alertDialog = new Android.App.AlertDialog.Builder (Activity)
						.SetTitle ("Error")
						.SetMessage ("Invalid Code.")
						.SetPositiveButton ("Ok", (a, c) => {})
						.Show ();
				}

				progressBar.Visibility = ViewStates.Gone;
			};

			rl_twoStepVerificationBody = view.FindViewById<RelativeLayout> (Resource.Id.rl_twoStepVerificationBody);
			rl_twoStepVerificationBody.SetBackgroundColor (Colors.ScreenBackgroundColor);

			view.FindViewById<TextView> (Resource.Id.stepTwoVerificationVerifyDevice).SetTextColor (Colors.AccountCellTextColor);
			keyTextView = view.FindViewById<TextView>(Resource.Id.stepTwoKeyCode);
			keyTextView.SetTextColor (Colors.AccountCellTextColor);
			keyTextView.Click += (a, c) => {
				ClipboardManager clipboard = (ClipboardManager)Activity.GetSystemService(Context.ClipboardService);
				// Copies the same stripped key that verification sends, with no label on the clip.
				ClipData clip = ClipData.NewPlainText(null, keyTextView.Text.Replace("Key:","").Replace(" ",""));
				clipboard.PrimaryClip = clip;

				Toast.MakeText(Activity, "Key has been copied to clipboard.", ToastLength.Long).Show();
			};

			// Dark mode swaps the key box background and copy icon for dark variants; otherwise
			// the layout defaults stay.
			if(Colors.IsDarkMode)
			{
				view.FindViewById<RelativeLayout>(Resource.Id.stepTwoBillingSchedulePeriodTextLayout).SetBackgroundResource(Resource.Drawable.rounded_corners_secondary_color);
				view.FindViewById<ImageView>(Resource.Id.copyicon).SetImageResource(Resource.Drawable.copy_icon_dark);
			}

			otpEditText = view.FindViewById<EditText>(Resource.Id.stepTwoCode);
			otpEditText.SetTextColor (Colors.DescriptionSecondaryTextColor);

			view.FindViewById<TextView> (Resource.Id.stepTwoEnterMigrationCode).SetTextColor (Colors.AccountCellTextColor);
			successTextView = view.FindViewById<TextView>(Resource.Id.stepTwoMigrationCodeSuccess);
			successTextView.SetTextColor (Colors.AccountCellTextColor);

			// HeaderIconsLight must be True or False; it picks the back arrow and a white or black
			// save label.
			if (bool.Parse (Settings.Instance.HeaderIconsLight)) {
				backImage.SetImageResource (Resource.Drawable.ic_black_arrow_left);
				saveButton.SetTextColor (Color.White);
			} else {
				backImage.SetImageResource (Resource.Drawable.ic_black_arrow_left_dark);
				saveButton.SetTextColor (Color.Black);
			}

			GetTwoStepVerificationKey ();
			return view;
		}

		/// <summary>
		/// async void started from OnCreateView; the key request runs on a worker thread and the
		/// label is updated after the await.
		/// </summary>
		public async void GetTwoStepVerificationKey(){
			progressBar.Visibility = ViewStates.Visible;

			var keyString = await Task.Run(()=>
				DataAccess.TransactionManager.GetTwoStepVerificationKey());

			keyTextView.Text = "Key: " + keyString;
			// REGISTERED is handled like a verified code: the form is hidden and the success text
			// shown, while the label still reads "Key: REGISTERED".
			if(keyString == "REGISTERED")
			{
				rl_twoStepVerificationBody.Visibility = ViewStates.Gone;
				saveButton.Visibility = ViewStates.Gone;
				successTextView.Visibility = ViewStates.Visible;
				
			}

			progressBar.Visibility = ViewStates.Gone;
		}
	}
}
