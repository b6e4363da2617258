/*
 * Screen where the user enters the confirmation code for a pending email change. The owner must
 * set GoBack, emailAddressPairing, newEmailAddress and message before the view is created, because
 * OnCreateView reads them at once. Resend and submit each run a TransactionManager call on a
 * background task and report the outcome with a toast. A successful submit closes the keyboard and
 * calls GoBack(true); the back button calls GoBack(false).
 */
using System;
using System.Threading.Tasks;

using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using AndroidX.Fragment.App;
using Android.Graphics.Drawables;
using Android.Widget;

using DataAccess;
using DeviceBanking.DTO;

namespace AndroidMobileBanking
{
    public class ChangeEmailConfirmFragment : Fragment
    {
		/// <summary>
		/// The argument tells the owner whether the new address was confirmed: true after a
		/// successful submit, false when the user backs out.
		/// </summary>
		public Action<bool> GoBack { get; set; }
		public EmailAddressPairing emailAddressPairing { get; set; }
		public string newEmailAddress { get; set; }
		public string message { get; set; }

		EditText codeEditText { get; set; }

		public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.ChangeEmailConfirmFragment, container, false);

			// AdjustNothing stops the window from resizing or panning when the keyboard opens.
			Activity.Window.SetSoftInputMode(SoftInput.AdjustNothing);

			var mainView = view.FindViewById<RelativeLayout>(Resource.Id.relativeLayoutMainView);
			mainView.SetBackgroundColor(Colors.CellBackgroundColor);

			var backButton = view.FindViewById<ImageButton>(Resource.Id.imageButtonBack);
			backButton.Click += (a, c) =>
			{
				InputMethodManager imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
				imm.HideSoftInputFromWindow(codeEditText.WindowToken, 0);
				GoBack(false);
			};

			codeEditText = view.FindViewById<EditText>(Resource.Id.editTextCode);
			// The keyboard's Done action submits in the same way as the submit button.
			codeEditText.EditorAction += (sender, e) =>
			{
				if (e.ActionId == Android.Views.InputMethods.ImeAction.Done)
				{
					SubmitCode();
				}
			};
			// The cast requires the edit field's background to be a GradientDrawable; only its
			// fill colour is changed, and the rest of the shape is kept.
			GradientDrawable initialBackground = (GradientDrawable)codeEditText.Background;
			initialBackground.SetColor((int)Colors.CellBackgroundColor);

			var emailHeaderTextView = view.FindViewById<TextView>(Resource.Id.textViewEmailHeader);
			emailHeaderTextView.SetTextColor(Colors.AccountCellTextColor);

			var emailTextView = view.FindViewById<TextView>(Resource.Id.textViewEmail);
			emailTextView.Text = emailAddressPairing.EmailAddress;
			emailTextView.SetTextColor(Colors.BlackWhiteTextColor);
			
			var codeHeaderTextView = view.FindViewById<TextView>(Resource.Id.textViewCodeHeader);
			codeHeaderTextView.SetTextColor(Colors.BlackWhiteTextColor);
			var codeTextView = view.FindViewById<TextView>(Resource.Id.textViewCode);
			// This text view shows the new email address, not a code.
			codeTextView.Text = newEmailAddress;
			codeTextView.SetTextColor(Colors.BlackWhiteTextColor);

			var messageTextView = view.FindViewById<TextView>(Resource.Id.textViewMessage);
			messageTextView.Text = message;
			messageTextView.SetTextColor(Colors.BlackWhiteTextColor);

			var resendButton = view.FindViewById<Button>(Resource.Id.buttonResend);
			resendButton.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
			resendButton.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
			resendButton.Click += (a, c) =>
			{
				ResendCode();
			};

			var submitButton = view.FindViewById<Button>(Resource.Id.buttonSubmit);
			submitButton.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
			submitButton.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
			submitButton.Click += (a, c) =>
			{
				SubmitCode();
			};

			return view;
		}

		/// <summary>
		/// Async void, so the click handler does not wait; after the await the toast is shown on
		/// the captured UI context.
		/// </summary>
		public async void ResendCode()
		{
			var success = await Task.Run(() => TransactionManager.ResendChangeEmailConfirmationCode(emailAddressPairing.EmailAddress, newEmailAddress));

			if (success)
			{
				Toast.MakeText(Activity, "The code has been resent.", ToastLength.Long).Show();
			}
			else
			{
				Toast.MakeText(Activity, "There was an error resending the code. Please try again.", ToastLength.Long).Show();
			}
		}

		public async void SubmitCode()
		{
			// Empty or whitespace-only input is rejected here, and no server call is made.
			if (String.IsNullOrWhiteSpace(codeEditText.Text))
			{
				Toast.MakeText(Activity, "Please enter the confirmation code.", ToastLength.Long).Show();
				return;
			}

			// The entered text is sent along with the current and new addresses; the response's
			// Success and Message drive what follows.
			var response = await Task.Run(() => TransactionManager.SubmitChangeEmailConfirmationCode(emailAddressPairing.EmailAddress, newEmailAddress, codeEditText.Text));

			if (response.Success)
			{
				InputMethodManager imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
				imm.HideSoftInputFromWindow(codeEditText.WindowToken, 0);
				GoBack(true);
				Toast.MakeText(Activity, response.Message, ToastLength.Long).Show();
			}
			else
			{
				// On failure the keyboard closes and a fixed message is shown instead of the
				// response's message; the user stays on this screen to retry.
				InputMethodManager imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
				imm.HideSoftInputFromWindow(codeEditText.WindowToken, 0);
				Toast.MakeText(Activity, "The entered code is invalid. Please enter the correct code.", ToastLength.Long).Show();
			}
		}
	}
}
