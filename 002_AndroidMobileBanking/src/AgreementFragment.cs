using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Fragment.App;
using DataAccess;

namespace AndroidMobileBanking
{
    /// <summary>
    /// Shows either the mobile banking agreement or the mobile deposit agreement in one view, and
    /// enrolls the user once they type their User ID to accept it. The host activity is
    /// LoginActivity when the user agreement is shown or isDuringLogin is true, otherwise
    /// LoggedInActivity, and the casts below depend on that.
    /// </summary>
    public class AgreementFragment : Fragment
	{
		/// <summary>
		/// Set by the host before display; only consulted for the deposit agreement, to pick which
		/// activity to return to.
		/// </summary>
		public bool isDuringLogin { get; set; }

		bool isUserAgreement { get; set; }
		/// <summary>
		/// Set only after a user agreement enrollment succeeds; true means approval is pending, so
		/// the user goes back to the User ID screen instead of being logged in.
		/// </summary>
		bool needLogOff { get; set; }

		TextView headerTextView { get; set; }
		ScrollView scrollView { get; set; }
		TextView agreementTextView { get; set; }
		EditText editText { get; set; }
		ProgressBar progressBar { get; set; }

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.Agreement, container, false);

			ImageButton closeButton = view.FindViewById<ImageButton>(Resource.Id.closeButton);

			headerTextView = view.FindViewById<TextView>(Resource.Id.headerTextView);
			headerTextView.SetTextColor(Colors.BlackWhiteTextColor);

			if (Colors.IsDarkMode)
			{
                view.FindViewById<RelativeLayout>(Resource.Id.headerRelativeLayout).SetBackgroundResource(Resource.Drawable.bg_rounded_top_left_right_window_background_header_dark);
            }

			scrollView = view.FindViewById<ScrollView>(Resource.Id.scrollView);

			agreementTextView = view.FindViewById<TextView>(Resource.Id.agreementTextView);
			agreementTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);

			editText = view.FindViewById<EditText>(Resource.Id.editText);
			editText.SetTextColor(Colors.BlackWhiteTextColor);

			// The casts assume the layout gives these views a shape drawable background; any other
			// background throws here.
			GradientDrawable editTextDrawable = (GradientDrawable)editText.Background;
			editTextDrawable.SetColor((int)Colors.CellBackgroundColor);

			Button button = view.FindViewById<Button>(Resource.Id.button);

			GradientDrawable buttonDrawable = (GradientDrawable)button.Background;
			buttonDrawable.SetColor((int)AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
			button.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));

			button.Click += (a, c) =>
			{
				// Case-insensitive, and trims only what was typed, so surrounding spaces in the
				// field still match the stored user name.
				if (editText.Text.ToLower().Trim() != DataAccess.TransactionManager.UserName.ToLower())
				{
					Toast.MakeText(Activity, "You must enter your User ID in the text field to accept the agreement.", ToastLength.Long).Show();
				}
				else
				{
					if (isUserAgreement)
					{
						EnrollUserAgreement();
					}
					else
					{
						EnrollDepositAgreement();
					}
				}
			};

			closeButton.Click += (a, c) =>
			{
				if (isUserAgreement)
				{
					((LoginActivity)Activity).HideAgreementFragment();
					((LoginActivity)Activity).ShowUserID(true);
				}
				else
				{
					if (isDuringLogin)
					{
						((LoginActivity)Activity).HideAgreementFragment();
						((LoginActivity)Activity).ShowUserID(true);
					}
					else
					{
						((LoggedInActivity)Activity).ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.Shortcuts);
					}
				}
			};

			progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);

			// The banking agreement is shown first only when it is required and not yet approved,
			// enrolled or pending; every other case falls to the deposit agreement, which must
			// then be non-null.
			if (AgreementsManager.BankingAgreement != null && AgreementsManager.BankingAgreement.AgreementRequired && !AgreementsManager.BankingAgreement.Approved && !AgreementsManager.BankingAgreement.Enrolled && !AgreementsManager.UserAgreementPending)
			{
				LoadUserAgreement();
			}
			else
			{
				LoadDepositAgreement();
			}

			return view;
		}

		public override void OnDestroyView()
		{
			base.OnDestroyView();

			// Views are dropped with the view hierarchy, so Load and Enroll methods must not run
			// between OnDestroyView and the next OnCreateView.
			headerTextView = null;
			scrollView = null;
			agreementTextView = null;
			editText = null;
			progressBar = null;
		}

		/// <summary>
		/// Programatically selects the Mobile Banking Agreement for display
		/// </summary>
		public void LoadUserAgreement()
		{
			isUserAgreement = true;

			headerTextView.Text = AgreementsManager.BankingAgreement.AgreementTitle;
			agreementTextView.Text = AgreementsManager.BankingAgreement.AgreementText;

			// Clearing and hiding the keyboard lets the same view be reused when the deposit
			// agreement follows the user agreement, so the user must type the ID again for the
			// second one.
			editText.Text = "";
			editText.ClearFocus();

			InputMethodManager inputMethodManager = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
			inputMethodManager.HideSoftInputFromWindow(editText.WindowToken, HideSoftInputFlags.None);

			scrollView.ScrollTo(0, 0);
		}

		/// <summary>
		/// Programatically selects the Mobile Deposit Agreement for display
		/// </summary>
		public void LoadDepositAgreement()
		{
			isUserAgreement = false;

			headerTextView.Text = AgreementsManager.DepositAgreement.AgreementTitle;
			agreementTextView.Text = AgreementsManager.DepositAgreement.AgreementText;

			editText.Text = "";
			editText.ClearFocus();

			InputMethodManager inputMethodManager = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
			inputMethodManager.HideSoftInputFromWindow(editText.WindowToken, HideSoftInputFlags.None);

			scrollView.ScrollTo(0, 0);
		}

		/// <summary>
		/// Called after mobile banking agreement is accepted, checks to see if there is a mobile deposit agreement to display
		/// </summary>
		public void CheckDepositAgreement()
		{
			// A deposit agreement marked Delay is not shown here even when required.
			bool shouldLoadDepositAgreement = AgreementsManager.DepositAgreement != null && AgreementsManager.DepositAgreementRequired && !AgreementsManager.DepositAgreement.Delay;

			//If there is a deposit agreement, clear out and start over
			if (shouldLoadDepositAgreement)
			{
				LoadDepositAgreement();
			}
			//Otherwise, if the banking agreement had to be accepted to login, we can now see the accounts screen
			else
			{
				// needLogOff keeps its last value, so a pending user agreement still ends on the
				// User ID screen when no deposit agreement follows.
				if (needLogOff)
				{
					((LoginActivity)Activity).HideAgreementFragment();
					((LoginActivity)Activity).ShowUserID(true);
				}
				else
				{
					// Finish removes the login screen so going back does not return to it.
					Activity.StartActivity(typeof(LoggedInActivity));
					Activity.Finish();
				}
			}
		}

        /// <summary>
        /// Accepts/enrolls in the user agreement, either automatically logins in user or informs them that their enrollment is being reviewed by the bank
        /// </summary>
        public async void EnrollUserAgreement()
		{
			// async void: exceptions from the enroll call are not observed by the caller.
			progressBar.Visibility = ViewStates.Visible;

			bool success = false;
			await Task.Run(() => success = AgreementsManager.EnrollUser(DeviceBanking.DTO.EnrollType.Login));

			// The view was destroyed while enrolling (e.g. rotation); the new view shows the agreement again.
			if (progressBar == null)
				return;

			progressBar.Visibility = ViewStates.Gone;

			if (success)
			{
				//If auto registering the user, clear out the flags, the user should have already had to accept the user agreement to login
				if (AgreementsManager.BankingAgreement.AutoRegisterUser)
				{
					needLogOff = false;

                    // Marks the local copy approved so the banking agreement is not offered again
                    // during this session.
                    AgreementsManager.BankingAgreement.Approved = true;
				}
				//Otherwise, we will log the user off and tell them that the registration is pending review
				else
				{
					Toast.MakeText(Activity, "Your mobile banking agreement has been submitted for approval.", ToastLength.Long).Show();

					needLogOff = true;
				}
			}
			else
			{
				// On failure the screen stays as is so the user can press accept again.
				Toast.MakeText(Activity, "I'm sorry, there was an error processing your request, please try again later.", ToastLength.Long).Show();
				return;
			}

			//Check if there is a deposit agreement next
			CheckDepositAgreement();
		}

		/// <summary>
		/// Accepts/enrolls in the deposit agreement, either shows them the accounts screen or informs them that their enrollment is being reviewed by the bank
		/// </summary>
		public async void EnrollDepositAgreement()
        {
            progressBar.Visibility = ViewStates.Visible;

            bool success = false;
            await Task.Run(() => success = AgreementsManager.EnrollUser(DeviceBanking.DTO.EnrollType.RemoteDeposit));

            if (progressBar == null)
                return;

            progressBar.Visibility = ViewStates.Gone;

			//Set the flag so we know that the agreement has been accepted when trying to use remote deposit capture
			if (success)
            {
				// Recorded on every successful enrollment, whether or not approval is still
				// pending.
				AgreementsManager.DepositAgreementAccepted = true;

				//If auto registering the user, we can just login the user
				if (AgreementsManager.DepositAgreement.AutoRegisterUser)
				{
					//If we are logging in, go to the accounts screen
					if (isDuringLogin)
					{
						if (needLogOff)
						{
							((LoginActivity)Activity).HideAgreementFragment();
							((LoginActivity)Activity).ShowUserID(true);
						}
						else
						{
							Activity.StartActivity(typeof(LoggedInActivity));
							Activity.Finish();
						}
					}
					//Otherwise, the deposit agreement didn't have to be accepted to login, so we just need to go to the menu
					else
					{
						((LoggedInActivity)Activity).ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.Shortcuts);
					}
				}
				//Otherwise, tell them that the registration is pending review and go to the accounts screen
				else
				{
					// Unlike a pending user agreement, a pending deposit agreement does not block
					// login; the user still reaches the accounts screen.
					Toast.MakeText(Activity, "Your mobile deposit agreement has been submitted for approval.", ToastLength.Long).Show();

					Activity.StartActivity(typeof(LoggedInActivity));
					Activity.Finish();
				}
			}
            else
			{
				// On failure the screen stays as is so the user can press accept again.
				Toast.MakeText(Activity, "I'm sorry, there was an error processing your request, please try again later.", ToastLength.Long).Show();
			}
        }
	}
}
