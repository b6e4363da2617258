/*
 * Collects a username, email address and custom subject line, checks them locally, and sends a
 * password reset request off the UI thread. The outcome is reported in an alert dialog.
 * OnCreateView inflates and themes the form and wires the two buttons. The submit button runs
 * SubmitPasswordReset, which validates the fields and passes them to SubmitReset. The
 * progressDialog field is shared by ShowProgressDialog and HideProgressDialog, so only one spinner
 * is tracked at a time. The GoBack callback from the constructor hands control back to the host
 * once a request succeeds.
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
using Android.Webkit;
using AndroidX.RecyclerView.Widget;


namespace AndroidMobileBanking
{
	public class PasswordResetFragment : Fragment
	{
		Action<bool> GoBack { get; set; }
		ProgressDialog progressDialog;
		int density { get; set; }
		RelativeLayout ll { get; set; }
		Button passwordSubjectButton { get; set; }
		Button passwordSubmitButton { get; set; }
		EditText uNameText { get; set; }
		EditText emailText { get; set; }
		EditText subjectText { get; set; }
		ImageView imgUser { get; set; }
		ImageView imgEmail { get; set; }
		ImageView imgPencil { get; set; }

		public PasswordResetFragment(Action<bool> goBack)
		{
			GoBack = goBack;
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			DisplayMetrics displaymetrics = new DisplayMetrics();
			Activity.WindowManager.DefaultDisplay.GetMetrics(displaymetrics);
			// The cast truncates the fraction. A density of 2.75 becomes 2, so the 350-wide form
			// below is 700 px wide rather than 962.5 px.
			density = (int)displaymetrics.Density;

			View v = inflater.Inflate(Resource.Layout.fragment_reset, container, false);
			TextView title = v.FindViewById<TextView>(Resource.Id.textViewTitle);
			ll = v.FindViewById<RelativeLayout>(Resource.Id.resetLL);

			// The form is as tall as its content and centred horizontally. It is pushed down by a
			// quarter of the screen height, so a 2000 px tall screen gives a 500 px top margin.
			var LLparams = new RelativeLayout.LayoutParams(350 * density, ViewGroup.LayoutParams.WrapContent);
			LLparams.SetMargins(0, displaymetrics.HeightPixels / 4, 0, 0);
			LLparams.AddRule(LayoutRules.CenterHorizontal);
			ll.LayoutParameters = LLparams;


			uNameText = v.FindViewById<EditText>(Resource.Id.uName_editText);
			emailText = v.FindViewById<EditText>(Resource.Id.email_editText);
			subjectText = v.FindViewById<EditText>(Resource.Id.subject_editText);

			imgUser = v.FindViewById<ImageView>(Resource.Id.user_imageView);
			imgEmail = v.FindViewById<ImageView>(Resource.Id.email_imageView);
			imgPencil = v.FindViewById<ImageView>(Resource.Id.pencil_imageView);

			passwordSubjectButton = v.FindViewById<Button>(Resource.Id.passwordSubject_button);
			passwordSubjectButton.Click += (a, c) =>
			{
				ShowSubjectDialog();
			};


			passwordSubmitButton = v.FindViewById<Button>(Resource.Id.passwordSubmit_button);
			passwordSubmitButton.Click += (a, c) =>
			{
				SubmitPasswordReset();
			};

			// Boolean.Parse accepts only "True" or "False", in any case and with surrounding
			// whitespace, and throws FormatException otherwise. The light theme uses white text,
			// hints and underlines, plus a light submit button with black text; the else branch
			// mirrors this in black.
			if (Boolean.Parse(Settings.Instance.LoginIconsLight))
			{
				title.SetTextColor(Color.White);
				imgUser.SetImageResource(Resource.Drawable.defaultufficon);
				imgEmail.SetImageResource(Resource.Drawable.defaultemail);
				imgPencil.SetImageResource(Resource.Drawable.defaultpencil);

				uNameText.SetTextColor(Color.White);
				uNameText.SetHintTextColor(Color.White);
				ViewCompat.SetBackgroundTintList(uNameText, ColorStateList.ValueOf(Color.White));

				emailText.SetTextColor(Color.White);
				emailText.SetHintTextColor(Color.White);
				ViewCompat.SetBackgroundTintList(emailText, ColorStateList.ValueOf(Color.White));

				subjectText.SetTextColor(Color.White);
				subjectText.SetHintTextColor(Color.White);
				ViewCompat.SetBackgroundTintList(subjectText, ColorStateList.ValueOf(Color.White));

				passwordSubjectButton.SetTextColor(Color.White);

				passwordSubmitButton.SetBackgroundResource((Resource.Drawable.RoundedFillButtonLight));
				passwordSubmitButton.SetTextColor(Color.Black);
			}
			else
			{
				title.SetTextColor(Color.Black);
				imgUser.SetImageResource(Resource.Drawable.actualufficon);
				imgEmail.SetImageResource(Resource.Drawable.actualemail);
				imgPencil.SetImageResource(Resource.Drawable.actualpencil);

				uNameText.SetTextColor(Color.Black);
				uNameText.SetHintTextColor(Color.Black);
				ViewCompat.SetBackgroundTintList(uNameText, ColorStateList.ValueOf(Color.Black));

				emailText.SetTextColor(Color.Black);
				emailText.SetHintTextColor(Color.Black);
				ViewCompat.SetBackgroundTintList(emailText, ColorStateList.ValueOf(Color.Black));

				subjectText.SetTextColor(Color.Black);
				subjectText.SetHintTextColor(Color.Black);
				ViewCompat.SetBackgroundTintList(subjectText, ColorStateList.ValueOf(Color.Black));

				passwordSubjectButton.SetTextColor(Color.Black);

				passwordSubmitButton.SetBackgroundResource((Resource.Drawable.RoundedFillButtonDark));
				passwordSubmitButton.SetTextColor(Color.White);
			}

			return v;
		}

		/// <summary>
		/// The checks run in order and stop at the first failure with a toast, so each tap shows
		/// only one message. The reset is requested only when all four checks pass.
		/// </summary>
		void SubmitPasswordReset()
		{
			if (string.IsNullOrWhiteSpace(uNameText.Text))
			{
				Toast.MakeText(Activity, "Username is invalid", ToastLength.Long).Show();
				return;
			}
			if (string.IsNullOrWhiteSpace(emailText.Text))
			{
				Toast.MakeText(Activity, "Email is invalid", ToastLength.Long).Show();
				return;
			}
			// Android's email pattern must match the whole string, so text with trailing spaces or
			// without an @ fails here even though the blank check passed.
			if (!isValidEmail(emailText.Text))
			{
				Toast.MakeText(Activity, "Email is invalid", ToastLength.Long).Show();
				return;
			}
			if (string.IsNullOrWhiteSpace(subjectText.Text))
			{
				Toast.MakeText(Activity, "Custom Subject is invalid", ToastLength.Long).Show();
				return;
			}

			SubmitReset(uNameText.Text, emailText.Text, subjectText.Text);
		}

		/// <summary>
		/// Because this is async void, callers cannot await it. ResetPassword runs on a thread-pool
		/// thread through Task.Run while the spinner shows. The code after the await resumes on the
		/// UI thread, which lets it touch the views.
		/// </summary>
		public async void SubmitReset(string uName, string email, string subject)
		{
			ShowProgressDialog("Processing...");
			ResetPasswordResponse response = await Task.Run(() => TransactionManager.ResetPassword(uName, email, subject));
			if (response.Success)
			{
				// On success the form's views are removed so it cannot be submitted again. The
				// confirmation dialog is then shown, and GoBack(false) returns control to the
				// host.
				ll.RemoveAllViews();
				// This if guards only the dialog statement; GoBack still runs when Activity is
				// null.
				if (Activity != null)
				new Android.App.AlertDialog.Builder(Activity)
				.SetTitle("Password Reset")
				.SetMessage("You will receive an email in a few minutes with more instructions")
				.SetPositiveButton("Close", (a, c) =>
				{
				}).Show();

				GoBack.Invoke(false);
			}
			else
			{

				// On failure the spinner is dismissed, all three fields are cleared and focus
				// returns to the username. The server's message becomes the dialog text.
				HideProgressDialog();
				uNameText.Text = "";
				emailText.Text = "";
				subjectText.Text = "";
				uNameText.RequestFocus();
				if (Activity != null)
				new Android.App.AlertDialog.Builder(Activity)
				.SetTitle("Error")
				.SetMessage(response.Message)
				.SetPositiveButton("Close", (a, c) =>
				{
				}).Show();
			}

			// This runs on both branches. After the failure branch, progressDialog is already
			// null, so this second call does nothing.
			HideProgressDialog();
		}

		void ShowSubjectDialog()
		{
			new Android.App.AlertDialog.Builder(Activity)
			.SetTitle("Why do I need to enter a custom subject?")
			.SetMessage("A common form of fraud called Phishing is when emails are made to look like they are from a legitimate finacial institution and try to trick you into visiting a fake website and provide personal account information. \n \nWe require that you create a custom subject line for the email so you will know that the email is from your financial institution and related to this specific password reset request. \n \nWe will never ask for personal account information by email.")
			.SetPositiveButton("Close", (a, c) =>
			{
			}).Show();
		}

		/// <summary>
		/// A dialog is created only when none is tracked or the tracked one has stopped showing, so
		/// repeated calls do not stack spinners.
		/// </summary>
		public void ShowProgressDialog(string text = "Processing...")
		{
			if (progressDialog == null || !progressDialog.IsShowing)
			{
				progressDialog = ProgressDialog.Show(Activity, null, text);
			}
		}

		/// <summary>
		/// Nulling the field after Dismiss makes later calls do nothing and lets ShowProgressDialog
		/// create a fresh dialog next time.
		/// </summary>
		public void HideProgressDialog()
		{
			if (progressDialog != null)
			{
				progressDialog.Dismiss();
				progressDialog = null;
			}
		}

		public bool isValidEmail(string email)
		{
			return Android.Util.Patterns.EmailAddress.Matcher(email).Matches();
		}
	}
}
