/*
 * Shows one account's summary: a button that reveals the account and routing numbers after a
 * password check, an optional warning banner, and an expandable list of account details.
 * OnCreateView inflates the layout and keeps the views it needs in properties. LoadSummary must
 * run after OnCreateView, since it reads those views; it stores the account in acct and fetches
 * the details on a background task. The unmask handler reads acct, so the numbers can only be
 * revealed once LoadSummary has run. Dialogs are kept on the hosting LoggedInActivity's
 * alertDialog, so that activity must host this fragment.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace AndroidMobileBanking
{
	public class AccountSummaryFragment : Fragment
	{
        ProgressBar progressBar { get; set; }
		LinearLayout ll_WarningText { get; set; }
		TextView warningTextTextView { get; set; }
		ExpandableListView expandableListView { get; set; }
		/// <summary>
		/// Set by LoadSummary and read there, by the warning tap handler and by the password
		/// dialog's success path.
		/// </summary>
		DeviceBanking.DTO.Account acct { get; set; }

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.AccountSummary, container, false);
			view.SetBackgroundColor(Colors.ScreenBackgroundColor);
			progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);

			Button unmaskAccountButton = view.FindViewById<Button>(Resource.Id.unmaskAccountButton);
			unmaskAccountButton.SetTextColor(Colors.AccountCellTextColor);
			
			unmaskAccountButton.Click += (a, c) =>
			{
				EditText et = new EditText(Activity);
				et.Hint = "Password";
				et.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationPassword;
				et.Ellipsize = Android.Text.TextUtils.TruncateAt.Start;

				if (Colors.IsDarkMode)
				{
					et.SetTextColor(Android.Graphics.Color.White);
					et.SetHintTextColor(Android.Graphics.Color.White);
					AndroidX.Core.View.ViewCompat.SetBackgroundTintList(et, Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.White));
				}

                LinearLayout ll = new LinearLayout(Activity);
                LinearLayout.LayoutParams lp = new LinearLayout.LayoutParams(
                    LinearLayout.LayoutParams.MatchParent,
                    LinearLayout.LayoutParams.MatchParent);
                // Layout params take pixels here, so 100 on the left and right keeps the password
                // field away from the dialog edges.
                lp.SetMargins(100, 0, 100, 0);
                lp.Gravity = Android.Views.GravityFlags.Center;
                ll.AddView(et, lp);

				((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity)
				                                 .SetTitle("Enter Password")
				                                 .SetMessage("Before displaying your account and routing numbers, please verify your identity by entering your password.")
				                                 .SetView(ll)
                                                 .SetCancelable(false)
				                                 .SetPositiveButton("Enter", async (a, c) =>
				                {
					// A blank or whitespace-only entry does nothing, but the dialog still closes
					// because this is its positive button, so the user must tap the unmask button
					// again.
					if (!string.IsNullOrWhiteSpace(et.Text))
					{
						progressBar.Visibility = ViewStates.Visible;
						// The password check runs on a thread-pool thread. The spinner stays
						// visible while it runs and is hidden below after either outcome.
						bool correct = await System.Threading.Tasks.Task.Run(() => DataAccess.TransactionManager.IsPasswordCorrect(et.Text));

						if (correct)
						{
							// Disabling the button after a correct password keeps the revealed
							// numbers on screen and stops any further prompts.
							unmaskAccountButton.Text = "Account: " + acct.Number.ToString() + " Routing: " + Settings.Instance.ABA;
							unmaskAccountButton.Enabled = false;
						}
						else
						{
							((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity).SetTitle("Incorrect Password")
							                                                 .SetPositiveButton("Ok", (a, c) => { })
							                                                 .Show();
						}
						progressBar.Visibility = ViewStates.Gone;
					}
				}).SetNegativeButton("Cancel", (v, x) =>
				{
                }).Show();
                Android.Widget.Toast.MakeText(Activity, "Boomtown!", ToastLength.Long).Show();
			};

			// Check if allowed to see (true/false) account and routing number
			if (!bool.Parse(Settings.Instance.AllowAccountUnmasking))
			{
				// The button is hidden when the setting is false. bool.Parse throws
				// FormatException for anything other than "true" or "false" in any case, so the
				// setting must hold one of those.
				unmaskAccountButton.Visibility = ViewStates.Gone;
			}

			ll_WarningText = view.FindViewById<LinearLayout>(Resource.Id.ll_WarningText);

			var imageView = view.FindViewById<ImageView>(Resource.Id.ll_WarningImage);
            warningTextTextView = view.FindViewById<TextView>(Resource.Id.warningTextView);
			imageView.SetImageResource(Resource.Drawable.info_icon);

			expandableListView = view.FindViewById<ExpandableListView>(Resource.Id.expandableListView);
			expandableListView.GroupClick += (sender, e) =>
			{
			};

			return view;
		}

		public async void LoadSummary(DeviceBanking.DTO.Account account)
		{
			// Stored so the unmask dialog and the warning tap handler can read the current
			// account.
			acct = account;
			// Setup warning text
			if (!string.IsNullOrWhiteSpace(acct.WarningText))
			{
				ll_WarningText.Visibility = ViewStates.Visible;

				warningTextTextView.Text = acct.WarningText;

				ll_WarningText.Click += (a, c) =>
				{
					// Only warning text that contains "dormant", in any letter case, opens an
					// explanation dialog; other warnings are shown but do nothing when tapped.
					if (acct.WarningText.ToLower().Contains("dormant"))
					{
						((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity)
						.SetTitle(acct.WarningText)
						.SetMessage("Due to no recent account activity, this account is in a dormant status." + System.Environment.NewLine +
									"This means no transactions are allowed to post to the account." + System.Environment.NewLine +
									"Contact your bank representative for more information.")
						.SetNegativeButton("Ok", (e, p) => { })
						.Show();
					}
				};
			}
			else
			{
				ll_WarningText.Visibility = ViewStates.Gone;
			}
			// To bind the data
            progressBar.Visibility = ViewStates.Visible;
            DeviceBanking.DTO.AccountSummary accountSummary = new DeviceBanking.DTO.AccountSummary();
			// Details are fetched by account ID off the UI thread while the spinner shown above
			// covers the wait. The new adapter replaces any previous one on the list.
			accountSummary = await System.Threading.Tasks.Task.Run(() => DataAccess.TransactionManager.GetAccountDetail(account.ID.ToString()));
			expandableListView.SetAdapter((IExpandableListAdapter)new AccountSummaryAdapter(Activity, accountSummary));
			progressBar.Visibility = ViewStates.Gone;
		}
	}
}
