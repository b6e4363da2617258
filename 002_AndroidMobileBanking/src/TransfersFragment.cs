/*
 * Drives a form for creating a new account-to-account transfer or editing an existing scheduled
 * one, depending on whether the public transfer property is set before the view is built.
 * OnCreateView inflates and themes the form, wires every field and button, then calls
 * ResetTransfer and EditScheduledTransfer in that order, so edit values overwrite the defaults.
 * The picker buttons open child fragments over mainView. Those fragments call back into
 * SetFromAccount, SetToAccount, SetLoanPaymentOption and SetRecurrence, which keep the private
 * fields and their labels in step. Each picker pushes one entry onto the activity's BackActions
 * list, and its Hide method pops the last entry, so overlays must close in the reverse order they
 * opened. SubmitTransfer validates the fields and builds a ScheduledTransfer. It hands the
 * transfer to TransferManager.ScheduleTransfer on a background task, and transferCompleteMethod
 * brings the result back to the UI thread.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Preferences;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using DeviceBanking.DTO;

namespace AndroidMobileBanking
{
		/// <summary>
		/// Form fragment whose state lives in the private fields below, mirrored into
		/// DataAccess.TransferManager where the pickers and the scheduling call read it.
		/// </summary>
		public class TransfersFragment : AndroidX.Fragment.App.Fragment
		{
				/// <summary>
				/// Current account picker; ShowChooseAccount replaces it each time and
				/// HideChooseAccount removes it from the child fragment manager.
				/// </summary>
				ChooseAccountFragment chooseAccountFragment;

				/// <summary>
				/// Root of the inflated layout; its Id is the container every child picker fragment
				/// is added into.
				/// </summary>
				View mainView { get; set; }

				/// <summary>
				/// Supplied by the host; the back button hides the keyboard tied to the amount
				/// field before invoking it.
				/// </summary>
				public Action GoBack { get; set; }

				/// <summary>
				/// Supplied by the host and invoked after a successful transfer, before the form is
				/// reset.
				/// </summary>
				public Action RefreshTransfers { get; set; }

				/// <summary>
				/// When non-null at view creation, the form opens in edit mode populated from it;
				/// SubmitTransfer builds a separate local of the same name, so this value is not
				/// modified here.
				/// </summary>
				public ScheduledTransfer transfer { get; set; }

				TextView headerTextView { get; set; }

				Button addButton { get; set; }

				TextView fromValueTextView { get; set; }

				TextView toValueTextView { get; set; }

				EditText amountEditText { get; set; }

				TextView paymentTypeTextView { get; set; }

				TextView dateValueTextView { get; set; }

				TextView recurrenceValueTextView { get; set; }

				EditText descriptionEditText { get; set; }

				RelativeLayout loanOptionLayout { get; set; }

				TransfersRegulationDFragment regulationDFragment;

				ChooseLoanOptionFragment chooseLoanOptionFragment;

				ChooseRecurrenceFragment chooseRecurrenceFragment;

				TransfersSuccessFragment successFragment;

				/// <summary>
				/// Null until an account is chosen; a nonzero Aba tightens the date minimum and
				/// moves a Daily interval to Weekly in SetFromAccount.
				/// </summary>
				Account fromAccount { get; set; }

				Account toAccount { get; set; }

				/// <summary>
				/// -1 means no loan option chosen; SubmitTransfer rejects -1 only when the
				/// destination is a LOAN account.
				/// </summary>
				int loanPaymentOption { get; set; }

				/// <summary>
				/// Last successfully parsed amount; SubmitTransfer resets it to 0 and reparses the
				/// text field before validating.
				/// </summary>
				double amount { get; set; }

				DateTime transferDate { get; set; }

				/// <summary>
				/// False makes SubmitTransfer send Count 1 regardless of interval, count or end
				/// date.
				/// </summary>
				bool isRecurring { get; set; }

				/// <summary>
				/// Kept as display text such as "Weekly" and converted with TextToWebCommInterval
				/// only when submitting.
				/// </summary>
				string selectedInterval { get; set; }

				string selectedOption { get; set; }

				/// <summary>
				/// 0 means no repeat count; a positive value takes precedence over endDate both in
				/// the label and in the submitted transfer.
				/// </summary>
				int numberOfTimes { get; set; }

				DateTime? endDate { get; set; }

				/// <summary>
				/// Copied from the edited transfer and passed unchanged into the submitted
				/// ScheduledTransfer; ResetTransfer sets it back to 0.
				/// </summary>
				int sequence { get; set; }

				/// <summary>
				/// Copied from the edited transfer and passed unchanged into the submitted
				/// ScheduledTransfer.
				/// </summary>
				string grfaCd { get; set; }

				string description { get; set; }

				public override void OnCreate(Bundle savedInstanceState)
				{
						base.OnCreate(savedInstanceState);
				}

				/// <summary>
				/// Builds the form, applies settings-driven colours and icons, and wires every
				/// handler before filling default or edit values.
				/// </summary>
				public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
				{
						View view = inflater.Inflate(Resource.Layout.TransfersLayout, container, false);
						view.SetBackgroundColor(Colors.ScreenBackgroundColor);
						// Stored so the picker and success fragments can be added into this view's
						// container.
						mainView = view;

						var fdicLayout = view.FindViewById<RelativeLayout>(Resource.Id.fdicLayout);

						RelativeLayout headerLayout = view.FindViewById<RelativeLayout>(Resource.Id.headerLayout);
						headerLayout.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
						headerTextView = view.FindViewById<TextView>(Resource.Id.headerTextView);
						headerTextView.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
						var backButton = view.FindViewById<ImageButton>(Resource.Id.backButton);
						// The keyboard is hidden using the amount field's window token before
						// leaving, so it does not stay open over the previous screen.
						backButton.Click += (sender, e) => {
								InputMethodManager inputManager = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
								inputManager.HideSoftInputFromWindow(amountEditText.WindowToken, 0);
								GoBack();
						};
						addButton = view.FindViewById<Button>(Resource.Id.addButton);
						addButton.Click += (sender, e) => {
								SubmitTransfer();
						};

						// bool.Parse throws FormatException unless the setting reads "true" or
						// "false" (any case); light header icons pair with white button text, dark
						// ones with black.
						if (bool.Parse(Settings.Instance.HeaderIconsLight))
						{
								backButton.SetImageResource(Resource.Drawable.leftarrow_blue2x);
								addButton.SetTextColor(Android.Graphics.Color.White);
						}
						else
						{
								backButton.SetImageResource(Resource.Drawable.leftarrow_blue2x_dark);
								addButton.SetTextColor(Android.Graphics.Color.Black);
						}

						loanOptionLayout = view.FindViewById<RelativeLayout>(Resource.Id.loanOptionLayout);

						fromValueTextView = view.FindViewById<TextView>(Resource.Id.fromValueTextView);

						toValueTextView = view.FindViewById<TextView>(Resource.Id.toValueTextView);

						amountEditText = view.FindViewById<EditText>(Resource.Id.amountEditText);
						// On focus the "$" is stripped so the user edits a bare number, for
						// example "$12.50" becomes "12.50", and the soft keyboard is forced open.
						amountEditText.FocusChange += (object sender, View.FocusChangeEventArgs e) => {
								if (e.HasFocus)
								{
										amountEditText.Text = amountEditText.Text.Replace("$", "");
										InputMethodManager inputManager = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
										inputManager.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
								}
						};
						// On Done or Next a valid entry is stored and reformatted with "C" in the
						// current culture, e.g. 12.5 becomes "$12.50" under en-US; invalid text is
						// kept and the keyboard stays open.
						amountEditText.EditorAction += (object sender, TextView.EditorActionEventArgs e) => {
								if (e.ActionId == ImeAction.Done || e.ActionId == ImeAction.Next)
								{
										double amt;
										bool isValid = double.TryParse(amountEditText.Text.Replace("$", ""), out amt);
										if (isValid)
										{
												amount = amt;
												amountEditText.Text = amt.ToString("C");

												InputMethodManager inputManager = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
												inputManager.HideSoftInputFromWindow(amountEditText.WindowToken, 0);
										}
										else
										{
												Toast.MakeText(Activity, "The amount entered is invalid. Please enter a valid amount.", ToastLength.Long).Show();
										}
								}
						};
						// Limits the field to one '.' and two decimal places. Setting Text raises
						// this handler again, which stops once the text complies.
						amountEditText.AfterTextChanged += (object a, AfterTextChangedEventArgs c) => {
								Char delimiter = '.';
								// Differing first and last '.' positions mean a second dot; the
								// last character is dropped on the assumption it was just typed,
								// e.g. "1.2." becomes "1.2".
								if (amountEditText.Text.IndexOf(delimiter) != amountEditText.Text.LastIndexOf(delimiter))
								{
										amountEditText.Text = amountEditText.Text.Substring(0, amountEditText.Text.Length - 1);
										amountEditText.SetSelection(amountEditText.Text.Length);
								}
								// Example: "3.456" has '.' at index 1 and length 5 > 4, so it is
								// cut to "3.45" and the caret moved to the end.
								if (amountEditText.Text.Contains(delimiter) && amountEditText.Text.Length > amountEditText.Text.IndexOf(delimiter) + 3)
								{
										amountEditText.Text = amountEditText.Text.Substring(0, amountEditText.Text.IndexOf(delimiter) + 3);
										amountEditText.SetSelection(amountEditText.Text.Length);
								}
						};

						paymentTypeTextView = view.FindViewById<TextView>(Resource.Id.paymentTypeTextView);

						dateValueTextView = view.FindViewById<TextView>(Resource.Id.dateValueTextView);

						recurrenceValueTextView = view.FindViewById<TextView>(Resource.Id.recurrenceValueTextView);

						descriptionEditText = view.FindViewById<EditText>(Resource.Id.descriptionEditText);

						Button fromOptionLayout = view.FindViewById<Button>(Resource.Id.fromOptionLayout);
						fromOptionLayout.Click += (sender, e) => {
								ShowChooseAccount(true);
						};

						Button toOptionLayout = view.FindViewById<Button>(Resource.Id.toOptionLayout);
						toOptionLayout.Click += (sender, e) => {
								ShowChooseAccount(false);
						};

						Button paymentTypeOptionLayout = view.FindViewById<Button>(Resource.Id.paymentTypeOptionLayout);
						paymentTypeOptionLayout.Click += (sender, e) => {
								ShowChooseLoanOption();
						};

						Button dateOptionLayout = view.FindViewById<Button>(Resource.Id.dateOptionLayout);
						dateOptionLayout.Click += (sender, e) => {
								// The dialog opens on TransferManager.TransferDate; Android months
								// are 0-based, hence the -1.
								var dlg = new DatePickerDialog(Activity, AlertDialog.ThemeDeviceDefaultDark, TransferDatePicked, DataAccess.TransferManager.TransferDate.Year, DataAccess.TransferManager.TransferDate.Month - 1, DataAccess.TransferManager.TransferDate.Day);
								// A from account with a nonzero Aba can't be dated today, so the
								// minimum is tomorrow; otherwise today. MinDate takes milliseconds
								// since the Unix epoch, computed from local midnight converted to
								// UTC.
								if (fromAccount != null && fromAccount.Aba != 0)
								{
										dlg.DatePicker.MinDate = (long)DateTime.Now.Date.AddDays(1).ToUniversalTime().Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
								}
								else
								{
										dlg.DatePicker.MinDate = (long)DateTime.Now.Date.ToUniversalTime().Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
								}
								dlg.Show();
						};

						Button recurrenceOptionLayout = view.FindViewById<Button>(Resource.Id.recurrenceOptionLayout);
						recurrenceOptionLayout.Click += (sender, e) => {
								// When scheduled transfers are disallowed the recurrence row
								// ignores taps and the transfer stays "Once".
								if (!DataAccess.TransferManager.AllowScheduledTrsfs)
								{
										return;
								}
								ShowChooseRecurrence();
						};

						dateValueTextView.Text = DateTime.Now.ToShortDateString();

						TextView textView1 = view.FindViewById<TextView>(Resource.Id.textView1);
						textView1.Visibility = ViewStates.Gone;
						// The notice shows only when the check is enabled, the cutoff parses to a
						// nonzero time, and the current time of day is past it; e.g. cutoff
						// "15:00" at 16:10 shows it. TryParse failure leaves a zero TimeSpan,
						// which hides the notice.
						if (bool.Parse(Settings.Instance.TransferCutoffCheckEnabled))
						{
								TimeSpan cutoffTime = new TimeSpan();
								TimeSpan.TryParse(Settings.Instance.TransferCutoffTime, out cutoffTime);
								if (cutoffTime != new TimeSpan() && DateTime.Now.TimeOfDay > cutoffTime)
								{
										textView1.Visibility = ViewStates.Visible;
										textView1.Text = "Notice: Since this transfer was submitted after the cutoff time, it will be pending until the end of business on " + DataAccess.TransactionManager.SessionData.NextProcessingDate.ToShortDateString();
								}
						}

						TextView customDescriptionTextView = view.FindViewById<TextView>(Resource.Id.customDescriptionTextView);
						customDescriptionTextView.Text = Settings.Instance.TransfersCustomText;

						// The final argument comes from HeaderIconsLight when FDICImageLocation is
						// "top" in any case, and from Colors.IsDarkMode otherwise.
						AndroidMobileBanking.AddFDICImage(Activity, fdicLayout, null, (Settings.Instance.FDICImageLocation.ToLower() == "top" ? bool.Parse(Settings.Instance.HeaderIconsLight) : Colors.IsDarkMode));

						// Reset must run before the edit step because EditScheduledTransfer only
						// overwrites fields when transfer is set.
						ResetTransfer();

						EditScheduledTransfer();

						// Dark mode swaps labels, values and row arrows to the dark palette after
						// all views exist.
						if (Colors.IsDarkMode)
						{
								view.FindViewById<RelativeLayout>(Resource.Id.principalLayout).SetBackgroundResource(Resource.Drawable.border_bottom_dark_gray);
								view.FindViewById<TextView>(Resource.Id.fromLabelTextView).SetTextColor(Colors.AccountCellTextColor);
								fromValueTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);
								view.FindViewById<TextView>(Resource.Id.toLabelTextView).SetTextColor(Colors.AccountCellTextColor);
								toValueTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);
								view.FindViewById<TextView>(Resource.Id.amountLabelTextView).SetTextColor(Colors.AccountCellTextColor);
								amountEditText.SetTextColor(Colors.DescriptionSecondaryTextColor);
								view.FindViewById<TextView>(Resource.Id.paymentTypeLabelTextView).SetTextColor(Colors.AccountCellTextColor);
								paymentTypeTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);
								view.FindViewById<TextView>(Resource.Id.dateLabelTextView).SetTextColor(Colors.AccountCellTextColor);
								dateValueTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);
								view.FindViewById<TextView>(Resource.Id.recurrenceLabelTextView).SetTextColor(Colors.AccountCellTextColor);
								recurrenceValueTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);
								descriptionEditText.SetTextColor(Colors.DescriptionSecondaryTextColor);
								customDescriptionTextView.SetTextColor(Colors.AccountCellTextColor);

								view.FindViewById<ImageView>(Resource.Id.fromIndicator).SetImageResource(Resource.Drawable.right_arrow_gray_dark);
								view.FindViewById<ImageView>(Resource.Id.toIndicator).SetImageResource(Resource.Drawable.right_arrow_gray_dark);
								view.FindViewById<ImageView>(Resource.Id.amountIndicator).SetImageResource(Resource.Drawable.right_arrow_gray_dark);
								view.FindViewById<ImageView>(Resource.Id.dateIndicator).SetImageResource(Resource.Drawable.right_arrow_gray_dark);
								view.FindViewById<ImageView>(Resource.Id.recurrenceIndicator).SetImageResource(Resource.Drawable.right_arrow_gray_dark);
						}
						return view;
				}

				/// <summary>
				/// Fills the form from transfer, or does nothing when it is null. Accounts are
				/// matched by number string, type and Aba on the from side and by number and type
				/// on the to side. When Find returns null, the setter shows "Select Account".
				/// </summary>
				public void EditScheduledTransfer()
				{
						if (transfer == null)
						{
								return;
						}
						headerTextView.Text = "Edit Transfer";
						addButton.Text = "Save";

						// SetFromAccount may adjust the interval and date for a nonzero Aba, but
						// the assignments that follow overwrite both with the stored transfer's
						// values.
						SetFromAccount(DataAccess.AccountManager.GetWithdrawalAccounts(false).Find(a => a.Number.ToString() == transfer.FromAccount && a.Type == transfer.FromAccountType && a.Aba == transfer.FromAba));
						SetToAccount(DataAccess.AccountManager.GetDPAccounts().Find(a => a.Number.ToString() == transfer.ToAccount && a.Type == transfer.ToAccountType));

						amountEditText.Text = transfer.Amount.ToString("C");

						transferDate = transfer.TranDate;
						dateValueTextView.Text = transfer.TranDate.ToShortDateString();

						// Edit mode always treats the transfer as recurring, so the label is
						// rebuilt by SetRecurrence at the end.
						isRecurring = true;
						selectedInterval = WebCommIntervalToText(transfer.Frequency);
						// A Count of 9999 becomes 0, which SetRecurrence shows as "Until Canceled"
						// when there is no end date.
						if (transfer.Count == 9999)
						{
								numberOfTimes = 0;
						}
						else
						{
								numberOfTimes = transfer.Count;
						}
						endDate = transfer.EndDate;

						descriptionEditText.Text = transfer.FromDescription;

						loanPaymentOption = (int)transfer.LoanPaymentOption;
						sequence = transfer.Sequence;
						grfaCd = transfer.GrfaCd;
						if (transfer.ToAccountType == AcctType.LOAN)
						{
								loanOptionLayout.Visibility = ViewStates.Visible;
								// The option's display name is the ToString of the converted
								// payment type.
								SetLoanPaymentOption(loanPaymentOption, DataAccess.TransferManager.SetLoanPaymentType(loanPaymentOption).ToString());
						}

						SetRecurrence(isRecurring, selectedInterval, numberOfTimes, endDate);
				}

				/// <summary>
				/// Restores new-transfer defaults on every field, label and TransferManager; called
				/// at view creation and after each successful transfer.
				/// </summary>
				public void ResetTransfer()
				{
						headerTextView.Text = "New Transfer";
						addButton.Text = "Submit";

						fromValueTextView.Text = "Select Account";
						toValueTextView.Text = "Select Account";
						paymentTypeTextView.Text = "Select Option";
						amountEditText.Text = "";
						dateValueTextView.Text = DateTime.Now.ToShortDateString();
						recurrenceValueTextView.Text = "Once";
						descriptionEditText.Text = "";

						fromAccount = null;
						toAccount = null;
						// -1 marks no loan option chosen.
						loanPaymentOption = -1;
						loanOptionLayout.Visibility = ViewStates.Gone;
						amount = 0;
						if (DataAccess.TransferManager.AllowOneTimeTrsfs)
						{
								// When one-time transfers are not allowed, the date defaults to
								// tomorrow, and the date label is set to match below.
								transferDate = DateTime.Now;
						}
						else
						{
								transferDate = DateTime.Now.AddDays(1);
						}
						// Overwrites the today text set above with the default date chosen here.
						dateValueTextView.Text = transferDate.ToShortDateString();
						isRecurring = false;
						// The Daily default is only submitted as the frequency; with isRecurring
						// false the transfer still goes out with Count 1.
						selectedInterval = "Daily";
						selectedOption = "Until Canceled";
						endDate = null;
						numberOfTimes = 0;
						sequence = 0;
						description = "";
						DataAccess.TransferManager.Reset();
				}

				/// <summary>
				/// Picker and edit callback. Null restores the placeholder. Otherwise the label
				/// shows Display plus available balance, and the debit-limit overlay opens when the
				/// session asks for it.
				/// </summary>
				public void SetFromAccount(Account acct)
				{
						fromAccount = acct;
						if (acct == null)
						{
								fromValueTextView.Text = "Select Account";
						}
						else
						{
								// A nonzero Aba forbids Daily and same-day dates: Daily becomes
								// Weekly while the count and end date are kept, and a today date
								// moves to tomorrow, matching the date picker's minimum.
								if (fromAccount.Aba != 0)
								{
										if (selectedInterval == "Daily")
										{
												SetRecurrence(isRecurring, "Weekly", numberOfTimes, endDate);
										}
										if (transferDate.Date == DateTime.Today)
										{
												transferDate = DateTime.Now.Date.AddDays(1);
												dateValueTextView.Text = transferDate.ToShortDateString();
										}
								}
								fromValueTextView.Text = acct.Display + " " + acct.AvailBal.ToString("C");
								if (DataAccess.TransactionManager.SessionData.ShowDebitLimits)
								{
										// The overlay's back action calls HideRegulationD(true),
										// which clears this account and reopens the from picker.
										ShowRegulationD();
								}
						}
				}

				/// <summary>
				/// Also records the account on TransferManager.DepositAccount, including null. LOAN
				/// and SBA accounts show their payoff amount; others show the real-time balance.
				/// </summary>
				public void SetToAccount(Account acct)
				{
						toAccount = acct;
						DataAccess.TransferManager.DepositAccount = acct;
						if (acct == null)
						{
								toValueTextView.Text = "Select Account";
						}
						else
						{
								if (acct.Type == AcctType.LOAN || acct.Type == AcctType.SBA)
								{
										toValueTextView.Text = acct.Display + " " + acct.LoanPayoffAmount.Value.ToString("C");
								}
								else
								{
										toValueTextView.Text = acct.Display + " " + acct.RealTimeBal.ToString("C");
								}
						}

						// Only LOAN accounts, not SBA, reveal the loan payment option row.
						if (acct != null && acct.Type == AcctType.LOAN)
						{
								loanOptionLayout.Visibility = ViewStates.Visible;
						}
						else
						{
								loanOptionLayout.Visibility = ViewStates.Gone;
						}
				}

				/// <summary>
				/// Callback from the loan option picker; stores the numeric option and shows its
				/// name.
				/// </summary>
				public void SetLoanPaymentOption(int option, string optionName)
				{
						loanPaymentOption = option;
						paymentTypeTextView.Text = optionName;
				}

				/// <summary>
				/// Dialog callback. The 0-based month is converted, past dates clamp to today, and
				/// today becomes tomorrow when one-time transfers are disallowed. Example:
				/// yesterday with one-time disallowed goes to today, then tomorrow.
				/// </summary>
				void TransferDatePicked(object sender, DatePickerDialog.DateSetEventArgs e)
				{
						transferDate = new DateTime(e.Year, e.MonthOfYear + 1, e.DayOfMonth);
						if (transferDate < DateTime.Now.Date)
						{
								transferDate = DateTime.Now.Date;
						}
						if (transferDate.Date == DateTime.Now.Date && !DataAccess.TransferManager.AllowOneTimeTrsfs)
						{
								transferDate = DateTime.Now.Date.AddDays(1);
						}
						dateValueTextView.Text = transferDate.ToShortDateString();

						// Keeps TransferManager.EndDate no earlier than the new start date.
						if (transferDate > DataAccess.TransferManager.EndDate)
						{
								DataAccess.TransferManager.EndDate = transferDate;
						}
				}

				/// <summary>
				/// Stores the recurrence and rebuilds its label. The checks run in sequence, so a
				/// positive count overrides the end-date text, e.g. Weekly, 3 and an end date shows
				/// "Weekly 3 Time(s)"; neither set shows "Until Canceled".
				/// </summary>
				public void SetRecurrence(bool recurring, string interval, int number, DateTime? date)
				{
						isRecurring = recurring;
						selectedInterval = interval;
						numberOfTimes = number;
						endDate = date;
						if (!recurring)
						{
								recurrenceValueTextView.Text = "Once";
						}
						else
						{
								if (date != null)
								{
										recurrenceValueTextView.Text = interval.ToString() + " Until " + endDate.Value.ToShortDateString();
								}
								if (number > 0)
								{
										recurrenceValueTextView.Text = interval.ToString() + " " + number.ToString() + " Time(s)";
								}
								if (date == null && number == 0)
								{
										recurrenceValueTextView.Text = interval.ToString() + " Until Canceled";
								}
						}
				}

				/// <summary>
				/// Shows the progress dialog first, and every early return hides it again. The
				/// steps run in order: parse the amount, the end-of-day check, required fields,
				/// same-account check, then build the transfer and apply recurrence before
				/// scheduling in the background.
				/// </summary>
				public void SubmitTransfer()
				{
						((LoggedInActivity)Activity).ShowProgressDialog("Transferring...");
						// Text that is empty or "$0.00" is not parsed and leaves amount at zero.
						// The zero check below then rejects it.
						amount = 0;
						if (amountEditText.Text != "$0.00" && amountEditText.Text != "")
						{
								// Only "$" is stripped; double.TryParse with its default styles
								// accepts the culture's thousands separator, so "$1,250.00" parses
								// to 1250 under en-US.
								amountEditText.Text = amountEditText.Text.Replace("$", "");
								double amt;
								bool isValid = double.TryParse(amountEditText.Text, out amt);
								if (isValid)
								{
										amount = amt;
										amountEditText.Text = amt.ToString("C");
								}
								else
								{
										Toast.MakeText(Activity, "The amount entered is invalid. Please enter a valid amount.", ToastLength.Long).Show();
										((LoggedInActivity)Activity).HideProgressDialog();
										return;
								}
						}

						InputMethodManager inputManager = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
						inputManager.HideSoftInputFromWindow(amountEditText.WindowToken, 0);
						inputManager.HideSoftInputFromWindow(descriptionEditText.WindowToken, 0);

						// The end-of-day block runs before field validation, so it is reported
						// even for an incomplete form.
						if (DataAccess.TransactionManager.IsEOD())
						{
								((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity)
									.SetTitle("End of Day")
									.SetMessage(Settings.Instance.EodProcessingMessage)
									.SetPositiveButton("Ok", (a, c) => { })
									.Show();
								((LoggedInActivity)Activity).HideProgressDialog();
								return;
						}
						// The session expiration is refreshed only once the end-of-day check has
						// passed.
						DataAccess.TransactionManager.ResetExpiration();
						// A loan payment option is required only when the destination type is
						// LOAN.
						if (fromAccount == null || toAccount == null || amount == 0 || (loanPaymentOption == -1 && toAccount.Type == AcctType.LOAN))
						{
								Toast.MakeText(Activity, "You must fill out all fields, except description.", ToastLength.Long).Show();
								((LoggedInActivity)Activity).HideProgressDialog();
								return;
						}

						// Rejects the case where both sides hold the same account as judged by
						// Account's == operator.
						if (toAccount == fromAccount)
						{
								Toast.MakeText(Activity, "FROM ACCOUNT and TO ACCOUNT cannot be the same..", ToastLength.Long).Show();
								((LoggedInActivity)Activity).HideProgressDialog();
								return;
						}

						// The description text fills both the from and to descriptions, and the
						// interval text is converted to its enum here.
						ScheduledTransfer transfer = new ScheduledTransfer
						{
								Amount = amount,
								FromAccount = fromAccount.Number.ToString(),
								FromAccountType = fromAccount.Type,
								FromDescription = descriptionEditText.Text,
								FromAba = fromAccount.Aba,
								ToAccount = toAccount.Number.ToString(),
								ToAccountType = toAccount.Type,
								ToDescription = descriptionEditText.Text,
								Frequency = TextToWebCommInterval(selectedInterval),
								TranDate = transferDate,
								Notify = false,
								LoanPaymentOption = DataAccess.TransferManager.SetLoanPaymentType(loanPaymentOption),
								Sequence = sequence,
								GrfaCd = grfaCd,
						};
						// TransferManager mirrors the amount and both accounts, with the amount
						// converted to decimal.
						DataAccess.TransferManager.Amount = (decimal)amount;
						DataAccess.TransferManager.WithdrawalAccount = fromAccount;
						DataAccess.TransferManager.DepositAccount = toAccount;
						// Recurring uses a count first, otherwise an end date, which must be
						// after the start date. With neither set, no Count or EndDate is
						// sent. A one-time transfer sends Count 1.
						if (isRecurring)
						{
								if (numberOfTimes > 0)
								{
										transfer.Count = numberOfTimes;
								}
								else if (endDate != null)
								{
										// The comparison is strict, so an end date equal to the
										// start date is rejected.
										if (endDate.Value > transferDate)
										{
												transfer.EndDate = endDate;
										}
										else
										{
												Toast.MakeText(Activity, "The end date must be after the transfer date.", ToastLength.Long).Show();
												((LoggedInActivity)Activity).HideProgressDialog();
												return;
										}
								}
						}
						else
						{
								transfer.Count = 1;
						}
						// Scheduling runs off the UI thread; the progress dialog stays up until
						// the callback reaches transferCompleteMethod.
						Task.Run(() => DataAccess.TransferManager.ScheduleTransfer(transfer, (complete, yes, trace) => {
								transferCompleteMethod(complete, yes, trace);
						}));
				}

				/// <summary>
				/// Called from the scheduling callback, possibly off the UI thread, so all view
				/// work is posted through RunOnUiThread. On failure, trace is shown as the message
				/// when non-blank, otherwise a generic error.
				/// </summary>
				public void transferCompleteMethod(bool complete, string yes, string trace)
				{
						DataAccess.TransactionManager.ResetExpiration();
						Activity.RunOnUiThread(() => {
								if (complete)
								{
										// Withdrawal accounts are reloaded in the background with
										// the true argument so later balances reflect the
										// transfer.
										Task.Run(() => DataAccess.AccountManager.GetWithdrawalAccounts(true));
										// ShowSuccess must run before ResetTransfer, because it
										// reads amount, accounts and date from the fields that the
										// reset clears.
										ShowSuccess(trace);
										((LoggedInActivity)Activity).HideProgressDialog();
										RefreshTransfers();
										ResetTransfer();
								}
								else
								{
										if (!string.IsNullOrWhiteSpace(trace)) {
												((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity)
														.SetTitle("Transfer")
														.SetMessage(trace)
														.SetPositiveButton("Ok", (a, c) => { })
														.Show();
										} else {
												((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity)
														.SetTitle("Transfer")
														.SetMessage("There was an error processing your transfer. Please try again.")
														.SetPositiveButton("Ok", (a, c) => { })
														.Show();
										}
										((LoggedInActivity)Activity).HideProgressDialog();
								}
						});
				}

				/// <summary>
				/// Builds a fresh picker each time. The from side lists withdrawal accounts with
				/// available balances and calls SetFromAccount; the to side lists GetDPAccounts and
				/// calls SetToAccount.
				/// </summary>
				public void ShowChooseAccount(bool from)
				{
						chooseAccountFragment = null;
						GC.Collect();
						chooseAccountFragment = new ChooseAccountFragment();
						chooseAccountFragment.GoBack = HideChooseAccount;
						if (from)
						{
								chooseAccountFragment.accounts = DataAccess.AccountManager.GetWithdrawalAccounts(false);
								chooseAccountFragment.selectedAccount = fromAccount;
								chooseAccountFragment.SelectAccount = SetFromAccount;
								chooseAccountFragment.showAvailableBalance = true;
						}
						else
						{
								chooseAccountFragment.accounts = DataAccess.AccountManager.GetDPAccounts();
								chooseAccountFragment.selectedAccount = toAccount;
								chooseAccountFragment.SelectAccount = SetToAccount;
								chooseAccountFragment.showAvailableBalance = false;
						}

						var transaction = ChildFragmentManager.BeginTransaction();
						((LoggedInActivity)Activity).BackActions.Add(HideChooseAccount);
						transaction.Add(mainView.Id, chooseAccountFragment, "chooseAccountFragment");
						transaction.Commit();
				}

				/// <summary>
				/// Pops the last BackActions entry, assuming it belongs to this picker, then
				/// removes the fragment; a null picker skips both.
				/// </summary>
				public void HideChooseAccount()
				{
						if (chooseAccountFragment != null)
						{
								var transaction = ChildFragmentManager.BeginTransaction();
								((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
								transaction.Remove(chooseAccountFragment);
								transaction.Commit();
						}
				}

				/// <summary>
				/// Overlay opened after a from account is chosen when debit limits apply; it
				/// receives that account.
				/// </summary>
				public void ShowRegulationD()
				{
						regulationDFragment = new TransfersRegulationDFragment();
						regulationDFragment.GoBack = HideRegulationD;
						regulationDFragment.fromAccount = fromAccount;

						var transaction = ChildFragmentManager.BeginTransaction();
						((LoggedInActivity)Activity).BackActions.Add(() => HideRegulationD(true));
						transaction.Add(mainView.Id, regulationDFragment, "regulationDFragment");
						transaction.Commit();
				}

				/// <summary>
				/// Removes the overlay and pops its back action. With showFromAcct true it then
				/// clears the from account and opens the from picker, which pushes its own back
				/// action.
				/// </summary>
				public void HideRegulationD(bool showFromAcct)
				{
						if (regulationDFragment != null)
						{
								var transaction = ChildFragmentManager.BeginTransaction();
								((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
								transaction.Remove(regulationDFragment);
								transaction.Commit();
						}
						if (showFromAcct)
						{
								SetFromAccount(null);
								ShowChooseAccount(true);
						}
				}

				/// <summary>
				/// Passes the current option, -1 when none, and takes the choice back through
				/// SetLoanPaymentOption.
				/// </summary>
				public void ShowChooseLoanOption()
				{
						chooseLoanOptionFragment = new ChooseLoanOptionFragment();
						chooseLoanOptionFragment.GoBack = HideLoanOption;
						chooseLoanOptionFragment.SelectOption = SetLoanPaymentOption;
						chooseLoanOptionFragment.selectedOption = loanPaymentOption;

						var transaction = ChildFragmentManager.BeginTransaction();
						((LoggedInActivity)Activity).BackActions.Add(HideLoanOption);
						transaction.Add(mainView.Id, chooseLoanOptionFragment, "chooseLoanOptionFragment");
						transaction.Commit();
				}

				public void HideLoanOption()
				{
						if (chooseLoanOptionFragment != null)
						{
								var transaction = ChildFragmentManager.BeginTransaction();
								((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
								transaction.Remove(chooseLoanOptionFragment);
								transaction.Commit();
						}
				}

				/// <summary>
				/// Seeds the picker with the current recurrence state, and flags a from account
				/// with a nonzero Aba so the picker can limit its choices; the result returns
				/// through SetRecurrence.
				/// </summary>
				public void ShowChooseRecurrence()
				{
						chooseRecurrenceFragment = new ChooseRecurrenceFragment();
						chooseRecurrenceFragment.GoBack = HideRecurrence;
						chooseRecurrenceFragment.SetRecurrence = SetRecurrence;
						chooseRecurrenceFragment.selectedInterval = selectedInterval;
						chooseRecurrenceFragment.IsExternalFromAccount = fromAccount != null && fromAccount.Aba != 0;
						chooseRecurrenceFragment.isRecurring = isRecurring;
						chooseRecurrenceFragment.numberOfTimes = numberOfTimes;
						chooseRecurrenceFragment.endDate = endDate;

						var transaction = ChildFragmentManager.BeginTransaction();
						((LoggedInActivity)Activity).BackActions.Add(HideRecurrence);
						transaction.Add(mainView.Id, chooseRecurrenceFragment, "chooseRecurrenceFragment");
						transaction.Commit();
				}

				/// <summary>
				/// Pops the back action and hides rather than removes the picker, so it remains in
				/// the child fragment manager while each ShowChooseRecurrence adds a new instance.
				/// </summary>
				public void HideRecurrence()
				{
						if (chooseRecurrenceFragment != null)
						{
								var transaction = ChildFragmentManager.BeginTransaction();
								((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
								transaction.Hide(chooseRecurrenceFragment);
								transaction.Commit();
						}
				}

				/// <summary>
				/// Gives the success overlay a snapshot of the submitted values and trace, pushes
				/// HideSuccess as its back action, and vibrates for 150 ms.
				/// </summary>
				public void ShowSuccess(string trace)
				{
						successFragment = new TransfersSuccessFragment();
						successFragment.GoBack = HideSuccess;
						successFragment.amount = amount;
						successFragment.fromAccount = fromAccount;
						successFragment.toAccount = toAccount;
						successFragment.transferDate = transferDate;
						successFragment.trace = trace;

						var transaction = ChildFragmentManager.BeginTransaction();
						((LoggedInActivity)Activity).BackActions.Add(HideSuccess);
						transaction.Add(mainView.Id, successFragment, "successFragment");
						transaction.Commit();

						Vibrator vibrator = (Vibrator)Activity.GetSystemService(Context.VibratorService);
						vibrator.Vibrate(150);
				}

				/// <summary>
				/// Pops the last BackActions entry and removes the success overlay when one exists.
				/// </summary>
				public void HideSuccess()
				{
						if (successFragment != null)
						{
								var transaction = ChildFragmentManager.BeginTransaction();
								((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
								transaction.Remove(successFragment);
								transaction.Commit();
						}
				}

				/// <summary>
				/// Converts recurrence text to the enum; "Once" and any unknown text map to Daily,
				/// so a one-time transfer still carries Daily with Count 1.
				/// </summary>
				public WebCommInterval TextToWebCommInterval(string text)
				{
						switch (text)
						{
								case "Once":
								case "Daily":
										return WebCommInterval.Daily;
								case "Weekly":
										return WebCommInterval.Weekly;
								case "BiWeekly":
										return WebCommInterval.BiWeekly;
								case "Monthly":
										return WebCommInterval.Monthly;
								case "Quarterly":
										return WebCommInterval.Quarterly;
								case "SemiAnnually":
										return WebCommInterval.SemiAnnually;
								case "Annually":
										return WebCommInterval.Annually;
								default:
										return WebCommInterval.Daily;
						}
				}

				/// <summary>
				/// Inverse of TextToWebCommInterval with matching names, so each listed interval
				/// round-trips; any other value falls back to "Daily".
				/// </summary>
				public string WebCommIntervalToText(WebCommInterval interval)
				{
						switch (interval)
						{
								case WebCommInterval.Daily:
										return "Daily";
								case WebCommInterval.Weekly:
										return "Weekly";
								case WebCommInterval.BiWeekly:
										return "BiWeekly";
								case WebCommInterval.Monthly:
										return "Monthly";
								case WebCommInterval.Quarterly:
										return "Quarterly";
								case WebCommInterval.SemiAnnually:
										return "SemiAnnually";
								case WebCommInterval.Annually:
										return "Annually";
								default:
										return "Daily";
						}
				}
		}
}
