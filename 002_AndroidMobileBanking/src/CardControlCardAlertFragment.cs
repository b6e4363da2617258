/*
 * Shows and edits one card's alert preferences: for five alert categories the user ticks which of
 * three channels (primary email, secondary email, SMS) get them, and for the transaction-amount
 * category also enters a whole-dollar threshold. OnCreateView builds the screen and starts
 * LoadAlertSettings. That method fetches a five-entry list of settings dictionaries on a
 * background thread, fills the checkboxes, and starts GetContactInformation to fill the three
 * address fields. The fetched list is kept as the baseline: IsDirty compares every checkbox and
 * the threshold against it. UpdateAlertSetings sends one update per changed category, reloads, and
 * then calls UpdateContactInformation to save changed addresses. The card property must be set
 * before the view is created, because every server call passes it.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

using Android.Text.Method;
using System.Threading.Tasks;
using DeviceBanking.DTO;
using Android.Graphics;
using DataAccess;
using System.Text.RegularExpressions;
using Plugin.Media;
using Android.Media;
using Android.Provider;
using Java.IO;
using AndroidX.Biometric;
using AndroidX.Core.Content;
using AndroidX.Core.App;

namespace AndroidMobileBanking
{
	/// <summary>
	/// The back handler casts Activity to LoggedInActivity when there are unsaved changes, so the
	/// host activity must be one for the confirmation dialog to work.
	/// </summary>
	public class CardControlCardAlertFragment : AndroidX.Fragment.App.Fragment
	{
		/// <summary>
		/// Called to leave the screen, either at once or after the user confirms discarding
		/// changes; the host must assign it, because it is invoked without a null check.
		/// </summary>
		public Action GoBack { get; set; }
		TextView headerTextView;
		ProgressBar progressBar;
		/// <summary>
		/// Card whose alerts and contact details are read and written; it is passed to every
		/// TransactionManager call here.
		/// </summary>
		public CardBlock card { get; set; }
		CheckBox internationalPrimaryChk;
		CheckBox internationalSecondaryChk;
		CheckBox internationalSmsChk;
		CheckBox internetPrimaryChk;
		CheckBox internetSecondaryChk;
		CheckBox internetSmsChk;
		CheckBox systemPrimaryChk;
		CheckBox systemSecondaryChk;
		CheckBox systemSmsChk;
		CheckBox fraudPrimaryChk;
		CheckBox fraudSecondaryChk;
		CheckBox fraudSmsChk;
		CheckBox transAmtPrimaryChk;
		CheckBox transAmtSecondaryChk;
		CheckBox transAmtSmsChk;
		EditText primaryEmailValue;
		EditText secondaryEmailValue;
		EditText smsValue;
		EditText highThresholdAmtTxt;
		/// <summary>
		/// Server baseline, one dictionary per category in fixed order: 0 transaction amount, 1
		/// international, 2 internet, 3 system, 4 fraud. Each holds primaryEmail, secondaryEmail
		/// and sms values whose text must read True or False for bool.Parse, and entry 0 also holds
		/// highDollarThreshold. It is null until the first load completes; while null, IsDirty
		/// reports false and the save handler returns at once.
		/// </summary>
		List<Dictionary<string, object>> cardAlertSettings;
		RelativeLayout progressBarView;
		/// <summary>
		/// Contact details last fetched from the server; UpdateContactInformation compares the
		/// fields against it, and a save does not overwrite it.
		/// </summary>
		CardControlContactInformation info;

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.card_control_card_fraud_alert_fragment, container, false);
			view.SetBackgroundColor(Colors.ScreenBackgroundColor);


			RelativeLayout header = view.FindViewById<RelativeLayout>(Resource.Id.custom_header_layout);
			header.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));

			headerTextView = view.FindViewById<TextView>(Resource.Id.headerTextView);
			headerTextView.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));

			ImageButton backButton = view.FindViewById<ImageButton>(Resource.Id.custom_header_back);
			// Leaving with unsaved alert changes asks for confirmation first. Only the checkboxes
			// and the threshold count here, so edited contact fields on their own do not bring up
			// the dialog.
			backButton.Click += delegate 
			{
				if (IsDirty())
				{
					var alert = new Android.App.AlertDialog.Builder(Activity);
					alert.SetTitle("Are you sure?");
					alert.SetMessage("You have changes that have not been saved. Are you sure you want to leave?");
					// The positive button is labelled No and does nothing, so the dialog just
					// closes and the user stays; the negative button, labelled Yes, leaves.
					alert.SetPositiveButton("No", (senderAlert, args) =>
					{
					});
					alert.SetNegativeButton("Yes", (senderAlert, args) =>
					{
						GoBack();
					});
					((LoggedInActivity)Activity).alertDialog = alert.Show();
				}
				else
				{
					GoBack();
				}
			};

			// bool.Parse throws unless the setting reads True or False; a True value picks the
			// dark back arrow.
			if (bool.Parse(Settings.Instance.HeaderIconsLight))
			{
				backButton.SetImageResource(Resource.Drawable.backButtondark);
			}
			else
			{
				backButton.SetImageResource(Resource.Drawable.back_button);
			}

			Button helpButton = view.FindViewById<Button>(Resource.Id.custom_header_help);
			helpButton.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
			// The header's help button acts as the save action for this screen: it runs the alert
			// update, which ends by saving the contact details.
			helpButton.Click += delegate
			{
				UpdateAlertSetings();
			};


			TextView primaryEmail = view.FindViewById<TextView>(Resource.Id.primaryTitleTextView);
			primaryEmail.Text = "Primary" + System.Environment.NewLine + "Email";
			primaryEmail.SetTextColor(Colors.BlackWhiteTextColor);
			TextView secondaryEmail = view.FindViewById<TextView>(Resource.Id.secondaryTitleTextView);
			secondaryEmail.Text = "Secondary" + System.Environment.NewLine + "Email";
			secondaryEmail.SetTextColor(Colors.BlackWhiteTextColor);
			TextView smsTextView = view.FindViewById<TextView>(Resource.Id.smsTitleTextView);
			smsTextView.Text = "SMS";
			smsTextView.SetTextColor(Colors.BlackWhiteTextColor);
			TextView internationalTextView = view.FindViewById<TextView>(Resource.Id.internationalTextView);
			internationalTextView.SetTextColor(Colors.BlackWhiteTextColor);
			TextView internetTextView = view.FindViewById<TextView>(Resource.Id.internetTextView);
			internetTextView.SetTextColor(Colors.BlackWhiteTextColor);
			TextView systemTextView = view.FindViewById<TextView>(Resource.Id.systemTextView);
			systemTextView.SetTextColor(Colors.BlackWhiteTextColor);
			TextView fraudTextView = view.FindViewById<TextView>(Resource.Id.fraudTextView);
			fraudTextView.SetTextColor(Colors.BlackWhiteTextColor);
			TextView transAmtTextView = view.FindViewById<TextView>(Resource.Id.transAmtTextView);
			transAmtTextView.SetTextColor(Colors.BlackWhiteTextColor);
			TextView highThresholdTextView = view.FindViewById<TextView>(Resource.Id.highThresholdTextView);
			highThresholdTextView.SetTextColor(Colors.BlackWhiteTextColor);
			internationalPrimaryChk = view.FindViewById<CheckBox>(Resource.Id.internationalPrimaryChk);
			internationalSecondaryChk = view.FindViewById<CheckBox>(Resource.Id.internationalSecondaryChk);
			internationalSmsChk = view.FindViewById<CheckBox>(Resource.Id.internationalSmsChk);
			internetPrimaryChk = view.FindViewById<CheckBox>(Resource.Id.internetPrimaryChk);
			internetSecondaryChk = view.FindViewById<CheckBox>(Resource.Id.internetSecondaryChk);
			internetSmsChk = view.FindViewById<CheckBox>(Resource.Id.internetSmsChk);
			systemPrimaryChk = view.FindViewById<CheckBox>(Resource.Id.systemPrimaryChk);
			systemPrimaryChk.Enabled = false; //always on
			systemSecondaryChk = view.FindViewById<CheckBox>(Resource.Id.systemSecondaryChk);
			systemSmsChk = view.FindViewById<CheckBox>(Resource.Id.systemSmsChk);
			systemSmsChk.Enabled = false; //always on
			fraudPrimaryChk = view.FindViewById<CheckBox>(Resource.Id.fraudPrimaryChk);
			fraudPrimaryChk.Enabled = false; //always on
			fraudSecondaryChk = view.FindViewById<CheckBox>(Resource.Id.fraudSecondaryChk);
			fraudSmsChk = view.FindViewById<CheckBox>(Resource.Id.fraudSmsChk);
			transAmtPrimaryChk = view.FindViewById<CheckBox>(Resource.Id.transAmtPrimaryChk);
			transAmtSecondaryChk = view.FindViewById<CheckBox>(Resource.Id.transAmtSecondaryChk);
			transAmtSmsChk = view.FindViewById<CheckBox>(Resource.Id.transAmtSmsChk);

			// In dark mode the three disabled checkboxes get the grayed-out tint so they look
			// fixed, and the section backgrounds switch to their dark resources.
			if (Colors.IsDarkMode)
			{
				internationalPrimaryChk.ButtonTintList = Colors.DarkModeTintList;
				internationalSecondaryChk.ButtonTintList = Colors.DarkModeTintList;
				internationalSmsChk.ButtonTintList = Colors.DarkModeTintList;
				internetPrimaryChk.ButtonTintList = Colors.DarkModeTintList;
				internetSecondaryChk.ButtonTintList = Colors.DarkModeTintList;
				internetSmsChk.ButtonTintList = Colors.DarkModeTintList;
				systemPrimaryChk.ButtonTintList = Colors.DarkModeGrayedOutTintList;
				systemSecondaryChk.ButtonTintList = Colors.DarkModeTintList;
				systemSmsChk.ButtonTintList = Colors.DarkModeGrayedOutTintList;
				fraudPrimaryChk.ButtonTintList = Colors.DarkModeGrayedOutTintList;
				fraudSecondaryChk.ButtonTintList = Colors.DarkModeTintList;
				fraudSmsChk.ButtonTintList = Colors.DarkModeTintList;
				transAmtPrimaryChk.ButtonTintList = Colors.DarkModeTintList;
				transAmtSecondaryChk.ButtonTintList = Colors.DarkModeTintList;
				transAmtSmsChk.ButtonTintList = Colors.DarkModeTintList;
				RelativeLayout internationalLayout = view.FindViewById<RelativeLayout>(Resource.Id.internationalBackgroundLayout);
				internationalLayout.SetBackgroundResource(Resource.Color.contact_info_background_color_dark);
				RelativeLayout internetLayout = view.FindViewById<RelativeLayout>(Resource.Id.internetBackgroundLayout);
				internetLayout.SetBackgroundResource(Resource.Color.contact_info_background_color_dark);
				RelativeLayout systemLayout = view.FindViewById<RelativeLayout>(Resource.Id.systemBackgroundLayout);
				systemLayout.SetBackgroundResource(Resource.Color.contact_info_background_color_dark);
				ImageView twilightBackground = view.FindViewById<ImageView>(Resource.Id.transAmtImageView);
				twilightBackground.SetImageResource(Resource.Drawable.contact_info_background_dark);
				ImageView channelsBackground = view.FindViewById<ImageView>(Resource.Id.internetImageView);
				channelsBackground.SetImageResource(Resource.Drawable.contact_info_background_dark);
				ImageView fraudBackground = view.FindViewById<ImageView>(Resource.Id.fraudImageView);
				fraudBackground.SetImageResource(Resource.Drawable.contact_info_background_dark);
			}

			highThresholdAmtTxt = view.FindViewById<EditText>(Resource.Id.highThresholdAmtTxt);
			highThresholdAmtTxt.SetTextColor(Colors.BlackWhiteTextColor);
			TextView addrEmailLabel1 = view.FindViewById<TextView>(Resource.Id.card_addr_email_label1);
			addrEmailLabel1.SetTextColor(Colors.AccountCellTextColor);
			primaryEmailValue = view.FindViewById<EditText>(Resource.Id.card_addr_value1);
			primaryEmailValue.SetTextColor(Colors.DescriptionSecondaryTextColor);
			// Runs on both focus gain and focus loss. Empty text is allowed here; any text that
			// the configured email pattern does not match is cleared, with a toast. Whether a
			// partial match passes depends on that pattern, since this code adds no anchors.
			primaryEmailValue.FocusChange += delegate
			{
				if (primaryEmailValue.Text == "")
				{
					return;
				}
				else
				{
					string _emailRegEx = Settings.Instance.EmailRegEx;
					if (Regex.Match(primaryEmailValue.Text, _emailRegEx).Success)
					{
						return;
					}
					Toast.MakeText(Activity, "Please enter a valid Email", ToastLength.Long).Show();
					primaryEmailValue.Text = "";
				}
			};
			TextView addrEmailLabel2 = view.FindViewById<TextView>(Resource.Id.card_addr_email_label2);
			addrEmailLabel2.SetTextColor(Colors.AccountCellTextColor);
			secondaryEmailValue = view.FindViewById<EditText>(Resource.Id.card_addr_value2);
			secondaryEmailValue.SetTextColor(Colors.DescriptionSecondaryTextColor);
			// Same check as the primary field, applied to the secondary address.
			secondaryEmailValue.FocusChange += delegate
			{
				if (secondaryEmailValue.Text == "")
				{
					return;
				}
				else
				{
					string _emailRegEx = Settings.Instance.EmailRegEx;
					if (Regex.Match(secondaryEmailValue.Text, _emailRegEx).Success)
					{
						return;
					}
					Toast.MakeText(Activity, "Please enter a valid Email", ToastLength.Long).Show();
					secondaryEmailValue.Text = "";
				}
			};
			TextView addrEmailLabel3 = view.FindViewById<TextView>(Resource.Id.card_addr_email_label3);
			addrEmailLabel3.SetTextColor(Colors.AccountCellTextColor);
			smsValue = view.FindViewById<EditText>(Resource.Id.card_addr_value3);
			smsValue.SetTextColor(Colors.DescriptionSecondaryTextColor);
			smsValue.FocusChange += delegate
			{
				if (smsValue.Text == "")
				{
					return;
				}
				else
				{
					// Accepts an optional leading 0 or 1, a three-digit area code starting with
					// 2-9 that may be in parentheses, then three digits and four digits, with each
					// part optionally separated by a dash, space or dot. For example (555)
					// 123-4567 passes, while 123-456-7890 fails because its area code starts with
					// 1.
					string phoneRegEx = @"^[01]?[- .]?(\([2-9]\d{2}\)|[2-9]\d{2})[- .]?\d{3}[- .]?\d{4}$";
					if (Regex.Match(smsValue.Text, phoneRegEx).Success)
					{
						return;
					}
					Toast.MakeText(Activity, "Please enter a valid phone number.", ToastLength.Long).Show();
					smsValue.Text = "";
				}
			};

			// Shared by the alert and contact load and save methods; each one shows it before its
			// own server call and hides it afterwards.
			progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);

			// The returned task is not awaited, so the view is returned right away and the
			// controls fill in when the server call finishes.
			LoadAlertSettings();
			return view;
		}

		/// <summary>
		/// Fetches the settings list off the UI thread, then fills each control from its fixed
		/// position in the list. It also starts the contact fetch without awaiting it, so the
		/// address fields may fill before or after the checkboxes. A list with fewer than five
		/// entries, or a missing key, makes the indexers throw here; otherwise it returns true once
		/// the controls are filled.
		/// </summary>
		public async Task<bool> LoadAlertSettings()
		{
			progressBar.Visibility = ViewStates.Visible;
			// The assignment runs on a thread-pool thread; the await resumes on the UI thread, so
			// the controls can be touched afterwards.
			await Task.Run(() => cardAlertSettings = TransactionManager.GetCardAlertSettings(card));
			progressBar.Visibility = ViewStates.Gone;

			GetContactInformation();
			// Entry 0 is the transaction-amount category, the only one with a threshold.
			Dictionary<string, object> highDollar = cardAlertSettings[0];
			transAmtPrimaryChk.Checked = bool.Parse(highDollar["primaryEmail"].ToString());
			transAmtSecondaryChk.Checked = bool.Parse(highDollar["secondaryEmail"].ToString());
			transAmtSmsChk.Checked = bool.Parse(highDollar["sms"].ToString());
			// A null threshold is replaced with an empty string in the stored dictionary itself.
			// Because of this, the later ToString comparisons in IsDirty and in the save handler
			// compare an empty field with an empty baseline instead of failing on null.
			if (highDollar["highDollarThreshold"] == null)
			{
				highDollar["highDollarThreshold"] = "";
			}
			highThresholdAmtTxt.Text = highDollar["highDollarThreshold"].ToString();
			Dictionary<string, object> international = cardAlertSettings[1];
			internationalPrimaryChk.Checked = bool.Parse(international["primaryEmail"].ToString());
			internationalSecondaryChk.Checked = bool.Parse(international["secondaryEmail"].ToString());
			internationalSmsChk.Checked = bool.Parse(international["sms"].ToString());
			Dictionary<string, object> internet = cardAlertSettings[2];
			internetPrimaryChk.Checked = bool.Parse(internet["primaryEmail"].ToString());
			internetSecondaryChk.Checked = bool.Parse(internet["secondaryEmail"].ToString());
			internetSmsChk.Checked = bool.Parse(internet["sms"].ToString());
			Dictionary<string, object> system = cardAlertSettings[3];
			systemPrimaryChk.Checked = bool.Parse(system["primaryEmail"].ToString());
			systemSecondaryChk.Checked = bool.Parse(system["secondaryEmail"].ToString());
			systemSmsChk.Checked = bool.Parse(system["sms"].ToString());
			Dictionary<string, object> fraud = cardAlertSettings[4];
			fraudPrimaryChk.Checked = bool.Parse(fraud["primaryEmail"].ToString());
			fraudSecondaryChk.Checked = bool.Parse(fraud["secondaryEmail"].ToString());
			fraudSmsChk.Checked = bool.Parse(fraud["sms"].ToString());
			return true;
		}

		/// <summary>
		/// Being async void, it cannot be awaited by callers, and it shares the progress bar with
		/// LoadAlertSettings, so whichever finishes first hides the bar while the other may still
		/// be running.
		/// </summary>
		public async void GetContactInformation()
		{
			progressBar.Visibility = ViewStates.Visible;
			// info is assigned only when this background call completes; until then the field
			// keeps its previous value.
			await Task.Run(() => info = TransactionManager.GetContactInformation(card));
			progressBar.Visibility = ViewStates.Gone;
			primaryEmailValue.Text = info.PrimaryEmail;
			secondaryEmailValue.Text = info.SecondaryEmail; 
			smsValue.Text = info.SMS;
		}

		/// <summary>
		/// Saves the three contact fields only if they differ from the last fetched values. A
		/// primary email is required. A non-empty secondary email or SMS number must pass the same
		/// checks as on focus change; one that fails is cleared and stops the save before anything
		/// is sent.
		/// </summary>
		public async void UpdateContactInformation()
		{
			if (IsDirtyContactInfo())
			{
				progressBar.Visibility = ViewStates.Visible;
				if(String.IsNullOrEmpty(primaryEmailValue.Text))
				{
					Toast.MakeText(Activity, "Primary Email is Required", ToastLength.Long).Show();
					progressBar.Visibility = ViewStates.Gone;
					return;
				}
				if (!String.IsNullOrEmpty(secondaryEmailValue.Text))
				{
					string _emailRegEx = Settings.Instance.EmailRegEx;
					Match emailRegEx = Regex.Match(secondaryEmailValue.Text, _emailRegEx);
					if (!emailRegEx.Success)
					{
						Toast.MakeText(Activity, "Please enter a valid Email", ToastLength.Long).Show();
						secondaryEmailValue.Text = "";
						progressBar.Visibility = ViewStates.Gone;
						return;
					}
				}
				if (!String.IsNullOrEmpty(smsValue.Text))
				{
					string phoneRegEx = @"^[01]?[- .]?(\([2-9]\d{2}\)|[2-9]\d{2})[- .]?\d{3}[- .]?\d{4}$";
					if (!Regex.Match(smsValue.Text, phoneRegEx).Success)
					{
						Toast.MakeText(Activity, "Please enter a valid phone number.", ToastLength.Long).Show();
						smsValue.Text = "";
						progressBar.Visibility = ViewStates.Gone;
						return;
					}
				}
				string response = "";
				// This local info shadows the field, so after the save the field still holds the
				// values loaded from the server.
				CardControlContactInformation info = new CardControlContactInformation();
				info.PrimaryEmail = primaryEmailValue.Text;
				info.SecondaryEmail = secondaryEmailValue.Text;
				info.SMS = smsValue.Text;
				await Task.Run(() => response = TransactionManager.UpdateContactInformation(card, info));
				// Only the exact reply Patched counts as success; any other reply text is shown to
				// the user as it is.
				if (response == "Patched")
				{
					Toast.MakeText(Activity, "Contact Info has been updated!", ToastLength.Long).Show();
				}
				else
				{
					Toast.MakeText(Activity, response, ToastLength.Long).Show();
				}
				progressBar.Visibility = ViewStates.Gone;
			}
		}

		/// <summary>
		/// Compares the current field text with the fetched contact details by plain string
		/// equality, so any edit, including added whitespace, counts as a change.
		/// </summary>
		public Boolean IsDirtyContactInfo()
		{
			if (primaryEmailValue.Text != info.PrimaryEmail || secondaryEmailValue.Text != info.SecondaryEmail || smsValue.Text != info.SMS)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Saves each category whose controls differ from the baseline, with one TransactionManager
		/// call per category in list order. Validation and server error messages are gathered into
		/// one string and shown in a single toast at the end.
		/// </summary>
		private async void UpdateAlertSetings()
		{
			if (cardAlertSettings == null)
			{
				return;
			}
			progressBar.Visibility = ViewStates.Visible;
			string message = "";
			Dictionary<string, object> response = null;

			// The threshold counts as changed when its text differs from the stored value; the
			// last clause covers a blank field against a stored amount.
			if (transAmtPrimaryChk.Checked !=
				bool.Parse(cardAlertSettings[0]["primaryEmail"].ToString())
				||
				transAmtSecondaryChk.Checked !=
				bool.Parse(cardAlertSettings[0]["secondaryEmail"].ToString())
				||
				transAmtSmsChk.Checked !=
				bool.Parse(cardAlertSettings[0]["sms"].ToString())
				||
				highThresholdAmtTxt.Text != cardAlertSettings[0]["highDollarThreshold"].ToString()
				|| (string.IsNullOrWhiteSpace(highThresholdAmtTxt.Text) && !string.IsNullOrWhiteSpace(cardAlertSettings[0]["highDollarThreshold"].ToString())))
			{
				bool noDollarAmount = string.IsNullOrWhiteSpace(highThresholdAmtTxt.Text);
				bool noSwitchesOn = !transAmtPrimaryChk.Checked && !transAmtSecondaryChk.Checked && !transAmtSmsChk.Checked;
				// This is an exclusive or: it is an error when exactly one of "no amount" and "no
				// channel" holds. For example, amount 50 with no box ticked, or a ticked box with
				// a blank amount, is rejected. A blank amount with no box ticked passes and is
				// sent as threshold 0 with all channels off.
				if ((noDollarAmount | noSwitchesOn) && !(noDollarAmount & noSwitchesOn))
				{
					message = "To enable the transaction amount alert, at least one notification type " +
						"must be checked and an amount must be entered.";
				}
				else if (!noDollarAmount && !int.TryParse(highThresholdAmtTxt.Text, out _))
				{
					// Reached when an amount is present but is not a whole number within int
					// range, such as 50.25 or 1,000.
					message = "The transaction amount must be a whole dollar amount.";
				}
				else
				{
					CardControlAlertSettings updateAlertSettings = new CardControlAlertSettings();
					updateAlertSettings.primaryEmail = transAmtPrimaryChk.Checked;
					updateAlertSettings.secondaryEmail = transAmtSecondaryChk.Checked;
					updateAlertSettings.sms = transAmtSmsChk.Checked;
					if (!string.IsNullOrWhiteSpace(highThresholdAmtTxt.Text))
					{
						// The text was checked above to be a whole number.
						updateAlertSettings.highDollarThreshold = int.Parse(highThresholdAmtTxt.Text);
					}
					else
					{
						// A blank amount gets this far only when no channel is ticked either, so 0
						// goes out with every channel off.
						updateAlertSettings.highDollarThreshold = 0;
					}
					// The transaction-amount result sets message rather than appending to it,
					// because this is the first category checked.
					await Task.Run(() => response = TransactionManager.UpdateCardAlertSettings(card, "HIGH_DOLLAR_THRESHOLD", updateAlertSettings));
					// A null message, or exactly Success, is treated as success; the reply must
					// still contain the message key.
					if (response["message"] != null && response["message"].ToString() != "Success")
					{
						message = response["message"].ToString();
					}
				}
			}
			if (internationalPrimaryChk.Checked !=
				bool.Parse(cardAlertSettings[1]["primaryEmail"].ToString())
				||
				internationalSecondaryChk.Checked !=
				bool.Parse(cardAlertSettings[1]["secondaryEmail"].ToString())
				||
				internationalSmsChk.Checked !=
				bool.Parse(cardAlertSettings[1]["sms"].ToString())
				)
			{
				CardControlAlertSettings updateAlertSettings = new CardControlAlertSettings();
				updateAlertSettings.primaryEmail = internationalPrimaryChk.Checked;
				updateAlertSettings.secondaryEmail = internationalSecondaryChk.Checked;
				updateAlertSettings.sms = internationalSmsChk.Checked;
				// Later categories append on a new line, so when an earlier one succeeded, the
				// combined text starts with a line break.
				await Task.Run(() => response = TransactionManager.UpdateCardAlertSettings(card, "INTERNATIONAL", updateAlertSettings));
				if (response["message"] != null && response["message"].ToString() != "Success")
				{
					message = message + System.Environment.NewLine + response["message"].ToString();
				}
			}
			if (internetPrimaryChk.Checked !=
				bool.Parse(cardAlertSettings[2]["primaryEmail"].ToString())
				||
				internetSecondaryChk.Checked !=
				bool.Parse(cardAlertSettings[2]["secondaryEmail"].ToString())
				||
				internetSmsChk.Checked !=
				bool.Parse(cardAlertSettings[2]["sms"].ToString())
				)
			{
				CardControlAlertSettings updateAlertSettings = new CardControlAlertSettings();
				updateAlertSettings.primaryEmail = internetPrimaryChk.Checked;
				updateAlertSettings.secondaryEmail = internetSecondaryChk.Checked;
				updateAlertSettings.sms = internetSmsChk.Checked;
				await Task.Run(() => response = TransactionManager.UpdateCardAlertSettings(card, "INTERNET", updateAlertSettings));
				if (response["message"] != null && response["message"].ToString() != "Success")
				{
					message = message + System.Environment.NewLine + response["message"].ToString();
				}
			}
			if (systemPrimaryChk.Checked !=
				bool.Parse(cardAlertSettings[3]["primaryEmail"].ToString())
				||
				systemSecondaryChk.Checked !=
				bool.Parse(cardAlertSettings[3]["secondaryEmail"].ToString())
				||
				systemSmsChk.Checked !=
				bool.Parse(cardAlertSettings[3]["sms"].ToString())
				)
			{
				CardControlAlertSettings updateAlertSettings = new CardControlAlertSettings();
				updateAlertSettings.primaryEmail = systemPrimaryChk.Checked;
				updateAlertSettings.secondaryEmail = systemSecondaryChk.Checked;
				updateAlertSettings.sms = systemSmsChk.Checked;
				await Task.Run(() => response = TransactionManager.UpdateCardAlertSettings(card, "SYSTEM", updateAlertSettings));
				if (response["message"] != null && response["message"].ToString() != "Success")
				{
					message = message + System.Environment.NewLine + response["message"].ToString();
				}
			}
			if (fraudPrimaryChk.Checked !=
				bool.Parse(cardAlertSettings[4]["primaryEmail"].ToString())
				||
				fraudSecondaryChk.Checked !=
				bool.Parse(cardAlertSettings[4]["secondaryEmail"].ToString())
				||
				fraudSmsChk.Checked !=
				bool.Parse(cardAlertSettings[4]["sms"].ToString())
				)
			{
				CardControlAlertSettings updateAlertSettings = new CardControlAlertSettings();
				updateAlertSettings.primaryEmail = fraudPrimaryChk.Checked;
				updateAlertSettings.secondaryEmail = fraudSecondaryChk.Checked;
				updateAlertSettings.sms = fraudSmsChk.Checked;
				await Task.Run(() => response = TransactionManager.UpdateCardAlertSettings(card, "FRAUD", updateAlertSettings));
				if (response["message"] != null && response["message"].ToString() != "Success")
				{
					message = message + System.Environment.NewLine + response["message"].ToString();
				}
			}

			// The baseline still holds the values from before the save, so IsDirty is true
			// whenever anything was sent or left invalid, and the reload then resets the controls
			// and the baseline from the server. The reload also restarts the contact fetch, which
			// writes server values back into the address fields when it completes.
			if (IsDirty())
			{
				await LoadAlertSettings();
			}
			if (string.IsNullOrWhiteSpace(message))
			{
				Toast.MakeText(Activity, "Alerts have been updated!", ToastLength.Long).Show();
			}
			else
			{
				Toast.MakeText(Activity, message, ToastLength.Long).Show();
			}
			progressBar.Visibility = ViewStates.Gone;
			// Contact details are saved last and are not awaited; that method shows its own toasts
			// and handles the progress bar itself.
			UpdateContactInformation();
		}

		/// <summary>
		/// Uses the same change tests as the save handler and returns at the first category that
		/// differs. It returns false while the baseline has not loaded, so leaving before the data
		/// arrives skips the confirmation.
		/// </summary>
		public bool IsDirty()
		{
			if (cardAlertSettings != null)
			{
				if (transAmtPrimaryChk.Checked !=
				bool.Parse(cardAlertSettings[0]["primaryEmail"].ToString())
				||
				transAmtSecondaryChk.Checked !=
				bool.Parse(cardAlertSettings[0]["secondaryEmail"].ToString())
				||
				transAmtSmsChk.Checked !=
				bool.Parse(cardAlertSettings[0]["sms"].ToString())
				||
				highThresholdAmtTxt.Text !=
				cardAlertSettings[0]["highDollarThreshold"].ToString()
				|| (string.IsNullOrWhiteSpace(highThresholdAmtTxt.Text) && !string.IsNullOrWhiteSpace(cardAlertSettings[0]["highDollarThreshold"].ToString())))
				{
					return true;
				}
				if (internationalPrimaryChk.Checked !=
				bool.Parse(cardAlertSettings[1]["primaryEmail"].ToString())
				||
				internationalSecondaryChk.Checked !=
				bool.Parse(cardAlertSettings[1]["secondaryEmail"].ToString())
				||
				internationalSmsChk.Checked !=
				bool.Parse(cardAlertSettings[1]["sms"].ToString())
				)
				{
					return true;
				}
				if (internetPrimaryChk.Checked !=
				bool.Parse(cardAlertSettings[2]["primaryEmail"].ToString())
				||
				internetSecondaryChk.Checked !=
				bool.Parse(cardAlertSettings[2]["secondaryEmail"].ToString())
				||
				internetSmsChk.Checked !=
				bool.Parse(cardAlertSettings[2]["sms"].ToString())
				)
				{
					return true;
				}
				if (systemPrimaryChk.Checked !=
				bool.Parse(cardAlertSettings[3]["primaryEmail"].ToString())
				||
				systemSecondaryChk.Checked !=
				bool.Parse(cardAlertSettings[3]["secondaryEmail"].ToString())
				||
				systemSmsChk.Checked !=
				bool.Parse(cardAlertSettings[3]["sms"].ToString())
				)
				{
					return true;
				}
				if (fraudPrimaryChk.Checked !=
				bool.Parse(cardAlertSettings[4]["primaryEmail"].ToString())
				||
				fraudSecondaryChk.Checked !=
				bool.Parse(cardAlertSettings[4]["secondaryEmail"].ToString())
				||
				fraudSmsChk.Checked !=
				bool.Parse(cardAlertSettings[4]["sms"].ToString())
				)
				{
					return true;
				}
			}
			return false;
		}
	}
}
