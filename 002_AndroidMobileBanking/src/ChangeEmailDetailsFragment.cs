/*
 * Edit screen for one email address: it shows the current address in an editable field and lists
 * its uses. Save checks the entry against Settings.Instance.EmailRegEx and treats an unchanged
 * address as a plain back; otherwise it calls TransactionManager.ChangeEmailAddress on a
 * background task. When the server asks for a code, a ChangeEmailConfirmFragment is added over
 * this view and a matching hide action is pushed onto the activity's BackActions, and each hide
 * pops the last entry. GoBack(true) tells the owner the address changed.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

using Android.Content;
using Android.Graphics;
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
	public class ChangeEmailDetailsFragment : Fragment
	{
		/// <summary>
		/// True means the address changed, so the owner's list should be reloaded; false means
		/// nothing changed.
		/// </summary>
		public Action<bool> GoBack { get; set; }
		public EmailAddressPairing emailAddressPairing { get; set; }

		View mainView { get; set; }
		/// <summary>
		/// Created once and reused; its fields are set again each time it is shown.
		/// </summary>
		ChangeEmailConfirmFragment changeEmailConfirmFragment;

		ProgressBar progressBar { get; set; }
		EditText emailEditText { get; set; }
		ListView listView { get; set; }
		ChangeEmailDetailsAdapter adapter { get; set; }

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.ChangeEmailDetailsFragment, container, false);
			view.SetBackgroundColor(Colors.ScreenBackgroundColor);
			mainView = view;

			var headerView = view.FindViewById<RelativeLayout>(Resource.Id.relativeLayoutNavigationBar);
			headerView.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));

			var headerTextView = view.FindViewById<TextView>(Resource.Id.textViewHeader);
			headerTextView.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));

			var backButton = view.FindViewById<ImageButton>(Resource.Id.imageButtonBack);
			backButton.Click += (a, c) =>
			{
				GoBack(false);
			};

			var saveButton = view.FindViewById<Button>(Resource.Id.buttonSave);
			saveButton.Click += async (a, c) =>
			{
				var imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
				imm.HideSoftInputFromWindow(emailEditText.WindowToken, HideSoftInputFlags.None);

				var regexEmail = Settings.Instance.EmailRegEx;
				// Regex.Match succeeds on a match anywhere in the text unless the configured
				// pattern is anchored. A failed check shows an alert and keeps the user here.
				var matchEmail = Regex.Match(emailEditText.Text, regexEmail);
				if (!matchEmail.Success)
				{
					((LoggedInActivity)Activity).alertDialog = new Android.App.AlertDialog.Builder(Activity)
					.SetTitle("Invalid Email")
					.SetMessage("Please enter a valid Email.")
					.SetPositiveButton("Ok", (a, c) => { })
					.Show();
					return;
				}
				// Exact, case-sensitive comparison: the same address typed in different case still
				// counts as a change and goes to the server.
				if (emailAddressPairing.EmailAddress == emailEditText.Text)
				{
					GoBack(false);
					return;
				}

				// A visible progress bar marks a request in flight, so repeated Save taps are
				// ignored until it ends.
				if (progressBar.Visibility == ViewStates.Visible)
					return;

				progressBar.Visibility = ViewStates.Visible;

				var response = await Task.Run(() => TransactionManager.ChangeEmailAddress(emailAddressPairing.EmailAddress, emailEditText.Text));

				// Activity is null if the fragment was detached during the request; the handler
				// then stops before building a toast that needs a context.
				if (Activity == null)
				{
					progressBar.Visibility = ViewStates.Gone;
					return;
				}

				// The server's message is shown whatever the outcome, before the branches below.
				Toast.MakeText(Activity, response.Message, ToastLength.Short).Show();

				progressBar.Visibility = ViewStates.Gone;

				// NeedsConfirmationCode is checked before Success, so a response that asks for a
				// code opens the confirm screen either way. A response with neither flag leaves
				// the user here.
				if (response.NeedsConfirmationCode)
				{
					ShowChangeEmailConfirm(response.Message);
				}
				else if (response.Success)
				{
					GoBack(true);
				}
			};

			var emailView = view.FindViewById<RelativeLayout>(Resource.Id.relativeLayoutEmailView);
			emailView.SetBackgroundColor(Colors.CellBackgroundColor);
			var headerEmailTextView = view.FindViewById<TextView>(Resource.Id.textViewEmailHeader);
			headerEmailTextView.SetTextColor(Colors.AccountCellTextColor);

			emailEditText = view.FindViewById<EditText>(Resource.Id.editTextEmail);
			emailEditText.SetTextColor(Colors.DescriptionSecondaryTextColor);

			if (Colors.IsDarkMode)
			{
				var arrowImageView = view.FindViewById<ImageView>(Resource.Id.imageViewArrow);
				arrowImageView.SetImageResource(Resource.Drawable.grayarrow);
			}

			var usesHeader = view.FindViewById<TextView>(Resource.Id.textViewUsesHeader);
			usesHeader.SetTextColor(Colors.AccountCellTextColor);

			progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBarWorking);

			listView = view.FindViewById<ListView>(Resource.Id.listView);

			// HeaderIconsLight is a string setting; bool.Parse accepts only "true" or "false" in
			// any case and throws otherwise.
			if (bool.Parse(Settings.Instance.HeaderIconsLight))
			{
				backButton.SetImageResource(Resource.Drawable.arrow_left_light_background);
				saveButton.SetTextColor(Color.White);
			}
			else
			{
				backButton.SetImageResource(Resource.Drawable.arrow_left_dark_background);
				saveButton.SetTextColor(Color.Black);
			}

			// Runs last because it needs emailEditText and listView, which are assigned above.
			LoadEmailAddress();

			return view;
		}

		public void LoadEmailAddress()
		{
			emailEditText.Text = emailAddressPairing.EmailAddress;

			// The adapter is given the pairing's Alerts list directly, not a copy.
			adapter = new ChangeEmailDetailsAdapter(Activity, emailAddressPairing.Alerts);
			listView.Adapter = adapter;
			adapter.NotifyDataSetChanged();
		}

		public void ShowChangeEmailConfirm(string message)
		{
			if (changeEmailConfirmFragment == null)
			{
				changeEmailConfirmFragment = new ChangeEmailConfirmFragment();
			}

			changeEmailConfirmFragment.GoBack = HideChangeEmailConfirm;
			changeEmailConfirmFragment.emailAddressPairing = emailAddressPairing;
			// The new address is read from the field at this moment; the message is the one from
			// the save response.
			changeEmailConfirmFragment.newEmailAddress = emailEditText.Text;
			changeEmailConfirmFragment.message = message;

			// The transaction comes from the FragmentManager that hosts this fragment. It adds the
			// confirm screen into the container whose id is this view's id.
			FragmentTransaction childFragTrans = FragmentManager.BeginTransaction();
			((LoggedInActivity)Activity).BackActions.Add(HideChangeEmailConfirm);
			childFragTrans.Add(mainView.Id, changeEmailConfirmFragment, "changeEmailConfirmFragment");
			childFragTrans.Commit();
		}
		/// <summary>
		/// The parameterless overload is the one pushed onto BackActions for the system back. It
		/// pops the last entry on the assumption that this is the one added when the confirm screen
		/// opened.
		/// </summary>
		public void HideChangeEmailConfirm()
		{
			FragmentTransaction childFragTrans = FragmentManager.BeginTransaction();
			((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
			childFragTrans.Remove(changeEmailConfirmFragment);
			childFragTrans.Commit();
		}

		/// <summary>
		/// The confirm screen's GoBack. After the confirm screen is removed, true also closes this
		/// screen with GoBack(true), which pops the next back action in the owner and reloads its
		/// list.
		/// </summary>
		public void HideChangeEmailConfirm(bool goBackAgain)
		{
			FragmentTransaction childFragTrans = FragmentManager.BeginTransaction();
			((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
			childFragTrans.Remove(changeEmailConfirmFragment);
			childFragTrans.Commit();

			if (goBackAgain)
			{
				GoBack(true);
			}
		}
	}
}
