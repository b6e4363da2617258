/*
 * Runs a form for scheduling, or editing, either a bill payment to a payee or a transfer between
 * accounts. The selections live in this fragment's own fields. Each selector button loads its
 * choices from the BillPayManager singleton on a background task, then opens a child chooser
 * fragment whose callback stores the pick and updates its label. SubmitPayment copies the
 * selections into BillPayManager's shared state and calls its submit or edit method. A host sets
 * payment, GoBack and RefreshPayments before the view is created, because OnCreateView ends by
 * calling Reset and then EditPayment.
 */
using System;
using Environment = System.Environment;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Fragment.App;
using DataAccess;
using DataAccess.wrBillPayService;

namespace AndroidMobileBanking
{
	/// <summary>
	/// Hosted inside a LoggedInActivity: every chooser, the progress dialog and the back-action
	/// list are reached by casting Activity to that type.
	/// </summary>
	public class iPayCreatePaymentFragment : AndroidX.Fragment.App.Fragment
	{
		/// <summary>
		/// Root of the inflated layout; its Id is the container that each child chooser fragment is
		/// added into.
		/// </summary>
		View mainView;

		/// <summary>
		/// Called after the back arrow is tapped and after a successful submit; the host must
		/// assign it, since it is invoked without a null check.
		/// </summary>
		public Action GoBack { get; set; }
		/// <summary>
		/// Invoked after a successful submit, before GoBack, so the host can reload its payment
		/// list; also called without a null check.
		/// </summary>
		public Action RefreshPayments { get; set; }
		/// <summary>
		/// When non-null at view creation, EditPayment switches the form into edit mode and fills
		/// it from this payment.
		/// </summary>
		public Payment payment { get; set; }

		private ProgressBar progressBar { get; set; }
		private TextView headerTextView { get; set; }
		private Button addButton { get; set; }
		private RadioGroup radioGroup { get; set; }
		private RadioButton paymentRadio { get; set; }
		private RadioButton transferRadio { get; set; }
		private TextView payeeTextView { get; set; }
		private TextView payeeValueTextView { get; set; }
		private TextView fromValueTextView { get; set; }
		private EditText amountEditText { get; set; }
		private TextView dateValueTextView { get; set; }
		private TextView rushValueTextView { get; set; }
		private RelativeLayout rushLayout { get; set; }
		private Button payeeButton { get; set; }

		/// <summary>
		/// Current selections; Reset clears them, EditPayment fills them from an existing payment,
		/// and the Set methods update them from the choosers.
		/// </summary>
		private Account fromAccount { get; set; }
		private Account toAccount { get; set; }
		private Payee payee { get; set; }
		/// <summary>
		/// DateTime.MinValue marks "no date chosen", which SubmitPayment rejects.
		/// </summary>
		private DateTime date { get; set; }
		/// <summary>
		/// Holds the last successfully parsed amount; the text box may differ until Done/Next is
		/// pressed or the form is submitted.
		/// </summary>
		private decimal amount { get; set; }
		private RushOption rushOption { get; set; }
		/// <summary>
		/// Selects EditPayment instead of SubmitPayment/SubmitTransfer on the manager when the form
		/// is saved.
		/// </summary>
		private bool isEditing { get; set; }

		/// <summary>
		/// Chooser fragments are created once and reused; each Show method rebinds their data and
		/// callbacks before adding them again.
		/// </summary>
		private iPayChoosePayeeFragment choosePayeeFragment { get; set; }

		private iPayChooseAccountFragment chooseAccountFragment { get; set; }

		private iPayChooseDateFragment chooseDateFragment { get; set; }

		private iPayChooseRushFragment chooseRushFragment { get; set; }

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		/// <summary>
		/// Builds and themes the view, wires all handlers, then calls Reset followed by EditPayment
		/// so that an edit overwrites the blank form.
		/// </summary>
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.iPayCreatePayment, container, false);

			view.SetBackgroundColor(Colors.ScreenBackgroundColor);

			mainView = view;

			RelativeLayout headerLayout = view.FindViewById<RelativeLayout>(Resource.Id.payment_header_layout);
			headerLayout.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));

			headerTextView = view.FindViewById<TextView>(Resource.Id.header_text);
			headerTextView.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));

			ImageButton backButton = view.FindViewById<ImageButton>(Resource.Id.back_button);
			// Hides the soft keyboard first so it does not stay open over the screen that GoBack
			// returns to.
			backButton.Click += delegate (object sender, EventArgs e)
			{
				InputMethodManager imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
				imm.HideSoftInputFromWindow(amountEditText.WindowToken, 0);

				GoBack();
			};

			addButton = view.FindViewById<Button>(Resource.Id.add_button);
			addButton.Click += delegate (object sender, EventArgs e)
			{
				SubmitPayment();
			};

			// bool.Parse accepts only "true" or "false" text in any letter case; any other setting
			// value throws here.
			if (bool.Parse(Settings.Instance.HeaderIconsLight))
			{
				backButton.SetImageResource(Resource.Drawable.back_arrow_light);
				addButton.SetTextColor(Android.Graphics.Color.White);
			}
			else
			{
				backButton.SetImageResource(Resource.Drawable.back_arrow);
				addButton.SetTextColor(Android.Graphics.Color.Black);
			}

			progressBar = view.FindViewById<ProgressBar>(Resource.Id.progress_bar);

			payeeTextView = view.FindViewById<TextView>(Resource.Id.payee_label_text);
			payeeTextView.SetTextColor(Colors.AccountCellTextColor);

			payeeValueTextView = view.FindViewById<TextView>(Resource.Id.payee_value_text);
			payeeValueTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);

			TextView fromText = view.FindViewById<TextView>(Resource.Id.from_text);
			fromText.SetTextColor(Colors.AccountCellTextColor);

			fromValueTextView = view.FindViewById<TextView>(Resource.Id.from_value_text);
			fromValueTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);

			TextView amountText = view.FindViewById<TextView>(Resource.Id.amount_text);
			amountText.SetTextColor(Colors.AccountCellTextColor);

			amountEditText = view.FindViewById<EditText>(Resource.Id.amount_value);
			amountEditText.SetTextColor(Colors.DescriptionSecondaryTextColor);
			// On focus the "$" added by currency formatting is stripped, so the user edits a bare
			// number, and the keyboard is forced open.
			amountEditText.FocusChange += delegate (object sender, View.FocusChangeEventArgs e)
			{
				if (e.HasFocus)
				{
					amountEditText.Text = amountEditText.Text.Replace("$", "");
					InputMethodManager imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
					imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
				}
			};
			amountEditText.EditorAction += delegate (object sender, TextView.EditorActionEventArgs e)
			{
				// Done and Next both commit the amount: a parsable value is stored and shown in
				// currency format, e.g. "12.5" becomes amount 12.5 shown as "$12.50" in a US
				// culture.
				if (e.ActionId == Android.Views.InputMethods.ImeAction.Done || e.ActionId == Android.Views.InputMethods.ImeAction.Next)
				{
					decimal number;
					bool result = Decimal.TryParse(amountEditText.Text.Replace("$", ""), out number);
					if (result)
					{
						amount = number;
						amountEditText.Text = number.ToString("C");
						InputMethodManager imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
						imm.HideSoftInputFromWindow(amountEditText.WindowToken, 0);
					}
					else
					{
						Toast.MakeText(Activity, "The amount entered is invalid. Please enter a valid amount.", ToastLength.Long).Show();
					}
				}
			};
			// Keeps at most one decimal point and two decimal digits. Setting Text inside the
			// handler raises it again; the second pass finds nothing to trim, and the cursor is
			// moved back to the end.
			amountEditText.AfterTextChanged += delegate (object sender, Android.Text.AfterTextChangedEventArgs e)
			{
				char myChar = '.';

				// A second '.' makes the first and last indexes differ, so the character just
				// typed is dropped: "12.5." becomes "12.5".
				if (amountEditText.Text.IndexOf(myChar) != amountEditText.Text.LastIndexOf(myChar))
				{
					amountEditText.Text = amountEditText.Text.Substring(0, amountEditText.Text.Length - 1);
					amountEditText.SetSelection(amountEditText.Text.Length);
				}
				// Truncates extra decimals: for "12.345" the '.' is at index 2 and the length 6 is
				// greater than 5, so the text becomes "12.34".
				if (amountEditText.Text.Contains(myChar) && amountEditText.Text.Length > amountEditText.Text.IndexOf(myChar) + 3)
				{
					amountEditText.Text = amountEditText.Text.Substring(0, amountEditText.Text.IndexOf(myChar) + 3);
					amountEditText.SetSelection(amountEditText.Text.Length);
				}
			};

			TextView dateText = view.FindViewById<TextView>(Resource.Id.date_text);
			dateText.SetTextColor(Colors.AccountCellTextColor);

			dateValueTextView = view.FindViewById<TextView>(Resource.Id.date_value_text);
			dateValueTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);

			TextView rushText = view.FindViewById<TextView>(Resource.Id.rush_text);
			rushText.SetTextColor(Colors.AccountCellTextColor);

			rushValueTextView = view.FindViewById<TextView>(Resource.Id.rush_value_text);
			rushValueTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);

			payeeButton = view.FindViewById<Button>(Resource.Id.payee_button);
			payeeButton.Click += delegate (object sender, EventArgs e)
			{
				ToButtonClick();
			};

			Button fromButton = view.FindViewById<Button>(Resource.Id.from_button);
			fromButton.Click += delegate (object sender, EventArgs e)
			{
				FromButtonClicked();
			};

			Button dateButton = view.FindViewById<Button>(Resource.Id.date_button);
			dateButton.Click += delegate (object sender, EventArgs e)
			{
				DateButtonClick();
			};

			Button rushButton = view.FindViewById<Button>(Resource.Id.rush_button);
			rushButton.Click += delegate (object sender, EventArgs e)
			{
				RushClick();
			};

			rushLayout = view.FindViewById<RelativeLayout>(Resource.Id.rush_layout);

			radioGroup = view.FindViewById<RadioGroup>(Resource.Id.payee_or_transfer_radio_group);
			radioGroup.CheckedChange += RadioGroup_CheckedChange;
			// Due-date institutions relabel the date as a delivery date and hide the type radio
			// group, so the form stays on whichever type the radio buttons hold.
			if (BillPayManager.Instance.IsDueDateInstitution)
			{
				dateText.Text = "Delivery By Date";
				radioGroup.Visibility = ViewStates.Invisible;
			}

			paymentRadio = view.FindViewById<RadioButton>(Resource.Id.payee_radio);
			paymentRadio.SetTextColor(Colors.BlackWhiteTextColor);

			transferRadio = view.FindViewById<RadioButton>(Resource.Id.transfer_radio);
			transferRadio.SetTextColor(Colors.BlackWhiteTextColor);

			if (Colors.IsDarkMode)
			{
				paymentRadio.ButtonTintList = Colors.DarkModeTintList;
				transferRadio.ButtonTintList = Colors.DarkModeTintList;
			}

			// Reset must run first: it sets the blank defaults and NewPayment/NewTransfer state
			// that EditPayment then overwrites when a payment was supplied.
			Reset();
			EditPayment();

			return view;
		}

		/// <summary>
		/// The payee/"To" button: in payment mode it lists payees, otherwise destination accounts.
		/// Each list is loaded off the UI thread, and the continuation after await updates the
		/// views.
		/// </summary>
		public async void ToButtonClick()
		{
			if (paymentRadio.Checked)
			{
				List<Payee> payees = new List<Payee>();
				progressBar.Visibility = ViewStates.Visible;
				// The lambda assigns the captured local, so payees holds the manager's result,
				// possibly null, once the task completes.
				await Task.Run(() => payees = BillPayManager.Instance.FindPayees());
				progressBar.Visibility = ViewStates.Gone;

				// A null or empty list stops here with a message, so the chooser is never opened
				// with nothing to show.
				if (payees == null || payees.Count == 0)
				{
					Toast.MakeText(Activity, "There are no active payees. To add a payee, please login to your Online Banking site.", ToastLength.Long).Show();
					return;
				}

				ShowChoosePayee(payees, payee);
			}
			else
			{
				List<Account> toAccounts = new List<Account>();
				progressBar.Visibility = ViewStates.Visible;
				await Task.Run(() => toAccounts = BillPayManager.Instance.GetPayToAccounts());
				progressBar.Visibility = ViewStates.Gone;

				if (toAccounts == null || toAccounts.Count == 0)
				{
					Toast.MakeText(Activity, "There are no active accounts. To add an account, please login to your Online Banking site.", ToastLength.Long).Show();
					return;
				}
				// SetToAccount is passed as the callback, so the shared account chooser writes
				// into toAccount rather than fromAccount.
				ShowChooseAccount(toAccounts, toAccount, SetToAccount);
			}
		}

		/// <summary>
		/// Same load-then-choose flow as the "To" button, but for source accounts, with
		/// SetFromAccount as the callback.
		/// </summary>
		public async void FromButtonClicked()
		{
			List<Account> fromAccounts = new List<Account>();
			progressBar.Visibility = ViewStates.Visible;
			await Task.Run(() => fromAccounts = BillPayManager.Instance.GetPayFromAccounts());
			progressBar.Visibility = ViewStates.Gone;

			if (fromAccounts == null || fromAccounts.Count == 0)
			{
				Toast.MakeText(Activity, "There are no active accounts. To add an account, please login to your Online Banking site.", ToastLength.Short).Show();
				return;
			}

			ShowChooseAccount(fromAccounts, fromAccount, SetFromAccount);
		}

		/// <summary>
		/// LoadProcessDates fills BillPayManager.ProcessDates, which is then checked and handed to
		/// the date chooser, so the manager holds the list rather than this fragment.
		/// </summary>
		public async void DateButtonClick()
		{
			progressBar.Visibility = ViewStates.Visible;
			await Task.Run(() => BillPayManager.Instance.LoadProcessDates());
			progressBar.Visibility = ViewStates.Gone;

			if (BillPayManager.Instance.ProcessDates == null || BillPayManager.Instance.ProcessDates.Count == 0)
			{
				Toast.MakeText(Activity, "There were no dates retrieved. Please try again.", ToastLength.Short).Show();
				return;
			}

			ShowChooseDate();
		}

		/// <summary>
		/// A payee must be chosen before rush options are fetched; GetRushOptions fills
		/// RushOptionsList on the manager.
		/// </summary>
		public async void RushClick()
		{
			if (payee == null)
			{
				Toast.MakeText(Activity, "You must first select a Payee before setting the Rush Option.", ToastLength.Short).Show();
				return;
			}

			progressBar.Visibility = ViewStates.Visible;
			await Task.Run(() => BillPayManager.Instance.GetRushOptions());
			progressBar.Visibility = ViewStates.Gone;

			if (BillPayManager.Instance.RushOptionsList == null || BillPayManager.Instance.RushOptionsList.Count == 0)
			{
				Toast.MakeText(Activity, "No rush options were retrieved.Please try again.", ToastLength.Short).Show();
				return;
			}
			ShowChooseRush();
		}

		public void SetFromAccount(Account account)
		{
			fromAccount = account;
			fromValueTextView.Text = account.Name + " " + account.Number;
		}

		public void SetToAccount(Account account)
		{
			toAccount = account;
			payeeValueTextView.Text = account.Name + " " + account.Number;
		}

		/// <summary>
		/// Also sets the manager's CurrentPayee, so the manager knows the payee before submit.
		/// </summary>
		public void SetPayee(Payee thePayee)
		{
			payee = thePayee;
			BillPayManager.Instance.CurrentPayee = thePayee;
			payeeValueTextView.Text = payee.Name + " " + thePayee.Account;
		}

		public void SetDate(DateTime dt)
		{
			date = dt;
			dateValueTextView.Text = dt.ToShortDateString();
		}

		/// <summary>
		/// Stores the converted RushOption for submit. The service value "Standard" is shown as
		/// "None" to match the default label that NewPayment and NewTransfer set.
		/// </summary>
		public void SetRushOption(RushOptions option)
		{
			rushOption = BillPayManager.Instance.ConvertRushOption(option);

			if (option.ToString() == "Standard")
				rushValueTextView.Text = "None";
			else
				rushValueTextView.Text = option.ToString();
		}

		/// <summary>
		/// Fills the form from the payment property and locks it into edit mode; without a payment
		/// it leaves the blank form from Reset.
		/// </summary>
		public void EditPayment()
		{
			if (payment == null)
			{
				return;
			}
			else
			{
				// Setting Checked can raise CheckedChange, which runs NewPayment or NewTransfer
				// and resets the manager's CurrentPayment; the assignments below then replace that
				// state, so this step must stay first.
				if (payment.Type == PaymentType.Transfer)
				{
					transferRadio.Checked = true;
					rushLayout.Visibility = ViewStates.Gone;
				} else
				{
					paymentRadio.Checked = true;
					rushLayout.Visibility = ViewStates.Visible;
				}

				// In edit mode the payee/"To" button is disabled and the type choice hidden, so
				// only the source, amount, date and rush can change.
				isEditing = true;
				payeeButton.Enabled = false;
				addButton.Text = "Save";
				radioGroup.Visibility = ViewStates.Invisible;
				// A payee payment (type Payment) is loaded as a payee. Any other type is loaded as a
				// destination account.
				if (payment.Type == PaymentType.Payment)
				{
					headerTextView.Text = "Edit Payment";
				}
				else
				{
					headerTextView.Text = "Edit Transfer";
				}

				// The manager's CurrentPayment becomes the payment being edited, so submit writes
				// the new amount and rush into that object.
				BillPayManager.Instance.CurrentPayment = payment;

				if (payment.Type == PaymentType.Payment)
				{
					payee = new Payee();
					payee.Id = payment.To;
					payee.Name = payment.ToName;
					payee.Account = payment.ToNumber;
					BillPayManager.Instance.CurrentPayee = payee;
					payeeTextView.Text = "Payee";
					payeeValueTextView.Text = payee.Name + " " + payee.Account;
				}
				else
				{
					toAccount = new Account();
					toAccount.Id = payment.To;
					toAccount.Name = payment.ToName;
					toAccount.Number = payment.ToNumber;
					payeeTextView.Text = "To";
					payeeValueTextView.Text = toAccount.Name + " " + toAccount.Number;
				}

				fromAccount = new Account();
				fromAccount.Id = payment.From;
				fromAccount.Name = payment.FromName;
				fromAccount.Number = payment.FromNumber;
				fromValueTextView.Text = fromAccount.Name + " " + fromAccount.Number;

				// Math.Round on a decimal rounds midpoints to even: 12.345 becomes 12.34 and
				// 12.355 becomes 12.36.
				amount = Math.Round(payment.Amount, 2);
				amountEditText.Text = amount.ToString("C");
				// The date shown comes from the manager's PaymentDate, not from the payment, so it
				// shows whatever that property already holds.
				date = BillPayManager.Instance.PaymentDate;
				dateValueTextView.Text = date.ToShortDateString();
				rushOption = payment.Rush;
				rushValueTextView.Text = rushOption.ToString();

			}
		}

		/// <summary>
		/// Parses the amount again, because the user may tap the add button without pressing Done.
		/// Then it validates the source, the amount, the date and the payee or destination, copies
		/// them into the manager, and submits or edits on a background task.
		/// </summary>
		public async void SubmitPayment()
		{
			decimal number;
			// Only "$" is stripped before parsing; text that fails to parse stops the submit
			// before any state changes.
			bool isNumeric = Decimal.TryParse(amountEditText.Text.Replace("$", ""), out number);
			if (isNumeric)
			{
				amount = number;
				amountEditText.Text = number.ToString("C");
			}
			else
			{
				Toast.MakeText(Activity, "The amount entered is invalid. Please enter a valid amount.", ToastLength.Long).Show();
				return;
			}

			InputMethodManager imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
			imm.HideSoftInputFromWindow(amountEditText.WindowToken, 0);

			bool success = false;

			if (fromAccount == null)
			{
				Toast.MakeText(Activity, "You must selected a from account.", ToastLength.Long).Show();
				((LoggedInActivity)Activity).HideProgressDialog();
				return;
			}
			// Only exactly zero is rejected here; a blank form reaches this point only if the text
			// parsed.
			if (amount == 0)
			{
				Toast.MakeText(Activity, "Amount must be greater than zero.", ToastLength.Long).Show();
				((LoggedInActivity)Activity).HideProgressDialog();
				return;
			}
			// MinValue is the sentinel that Reset sets, so reaching this check without a chosen
			// date blocks the submit.
			if (date == DateTime.MinValue)
			{
				Toast.MakeText(Activity, "You must select a date.", ToastLength.Long).Show();
				((LoggedInActivity)Activity).HideProgressDialog();
				return;
			}
			// The radio state, not isEditing, picks the payment or transfer path; in edit mode
			// EditPayment has already set the radio to match the payment type.
			if (paymentRadio.Checked)
			{
				((LoggedInActivity)Activity).ShowProgressDialog("Scheduling Payment...");
				if (payee == null)
				{
					Toast.MakeText(Activity, "You must select a payee.", ToastLength.Long).Show();
					((LoggedInActivity)Activity).HideProgressDialog();
					return;
				}

				// The manager reads these shared properties inside SubmitPayment/EditPayment, so
				// all of them must be set before the task starts.
				BillPayManager.Instance.PayFromAccount = fromAccount;
				BillPayManager.Instance.CurrentPayee = payee;

				BillPayManager.Instance.CurrentPayment.Amount = amount;
				BillPayManager.Instance.PaymentDate = date;
				BillPayManager.Instance.CurrentPayment.Rush = rushOption;

				if (isEditing == false)
				{
					await Task.Run(() => success = BillPayManager.Instance.SubmitPayment());
				}
				else
				{
					await Task.Run(() => success = BillPayManager.Instance.EditPayment());
				}

				// After success the host list is refreshed and the screen closed; Reset then
				// clears this fragment's fields and starts a fresh payment or transfer on the
				// manager.
				if (success)
				{
					Toast.MakeText(Activity, "Your payment has been successfully processed." + Environment.NewLine + "Estimated Arrival Date: " + BillPayManager.Instance.CurrentPayment.EstimatedArrival.ToShortDateString(), ToastLength.Long).Show();
					RefreshPayments();
					GoBack();
					Reset();
				}
				else
				{
					// The two risk-limit responses are replaced by one mobile-limit message; any
					// other failure shows the manager's response text as it is.
					if (BillPayManager.Instance.CurrentPayment.Response == "Payment exceeds daily risk limit" || BillPayManager.Instance.CurrentPayment.Response == "Payment exceeds monthly risk limit")
					{
						Toast.MakeText(Activity, "Payment exceeds mobile limit. Please submit payment from website.", ToastLength.Long).Show();
					}
					else
					{
						Toast.MakeText(Activity, BillPayManager.Instance.CurrentPayment.Response, ToastLength.Long).Show();
					}
				}
			}
			else
			{
				((LoggedInActivity)Activity).ShowProgressDialog("Scheduling Transfer...");
				if (toAccount == null)
				{
					Toast.MakeText(Activity, "You must select a to account.", ToastLength.Long).Show();
					((LoggedInActivity)Activity).HideProgressDialog();
					return;
				}

				BillPayManager.Instance.PayFromAccount = fromAccount;
				BillPayManager.Instance.TransferToAccount = toAccount;
				BillPayManager.Instance.CurrentPayment.Amount = amount;
				BillPayManager.Instance.PaymentDate = date;
				BillPayManager.Instance.CurrentPayment.Rush = rushOption;

				if (isEditing == false)
				{
					await Task.Run(() => success = BillPayManager.Instance.SubmitTransfer());
				}
				else
				{
					await Task.Run(() => success = BillPayManager.Instance.EditPayment());
				}

				if (success)
				{
					Toast.MakeText(Activity, "Your transfer has been successfully processed.", ToastLength.Long).Show();
					RefreshPayments();
					GoBack();
					Reset();
				}
				else
				{
					Toast.MakeText(Activity, BillPayManager.Instance.CurrentPayment.Response, ToastLength.Long).Show();
				}
			}

			((LoggedInActivity)Activity).HideProgressDialog();
		}

		/// <summary>
		/// Clears every selection, leaves edit mode and restarts the manager for the currently
		/// checked type. Labels come from NewPayment or NewTransfer; the header text and add button
		/// text it leaves as they were.
		/// </summary>
		public void Reset()
		{
			isEditing = false;
			fromAccount = null;
			toAccount = null;
			payee = null;
			amount = 0;
			date = DateTime.MinValue;
			rushOption = RushOption.Standard;

			if (paymentRadio.Checked)
			{
				NewPayment();
			}
			else
			{
				NewTransfer();
			}
		}

		/// <summary>
		/// Starts a new payment on the manager and replaces CurrentPayment with an empty Payment,
		/// so nothing from an earlier submit or edit carries over.
		/// </summary>
		public void NewPayment()
		{
			headerTextView.Text = "New Payment";

			BillPayManager.Instance.StartNewPayment();
			BillPayManager.Instance.CurrentPayment = new Payment();
			payeeTextView.Text = "Payee";
			payeeValueTextView.Text = "Select Payee";
			fromValueTextView.Text = "Select Account";
			amountEditText.Text = "";
			dateValueTextView.Text = "Select Date";
			rushValueTextView.Text = "None";
			rushLayout.Visibility = ViewStates.Visible;
		}

		/// <summary>
		/// Transfer counterpart of NewPayment; the rush row is made invisible because rush options
		/// are only offered for payee payments.
		/// </summary>
		public void NewTransfer()
		{
			headerTextView.Text = "New Transfer";

			BillPayManager.Instance.StartNewTransfer();
			BillPayManager.Instance.CurrentPayment = new Payment();
			payeeTextView.Text = "To";
			payeeValueTextView.Text = "Select Account";
			fromValueTextView.Text = "Select Account";
			amountEditText.Text = "";
			dateValueTextView.Text = "Select Date";
			rushValueTextView.Text = "None";
			rushLayout.Visibility = ViewStates.Invisible;
		}

		/// <summary>
		/// Fills the form from the payment passed in, like the parameterless EditPayment. This
		/// version does not touch the radio buttons, hides the radio group with Gone, and tests for
		/// Account2Account instead of Payment.
		/// </summary>
		public void EditPayment(Payment payment)
		{
			isEditing = true;
			payeeButton.Enabled = false;
			addButton.Text = "Save";
			radioGroup.Visibility = ViewStates.Gone;
			// Account2Account shows the "Edit Payment" header and is loaded as a payee below;
			// every other type is loaded as a destination account.
			if (payment.Type == PaymentType.Account2Account)
			{
				headerTextView.Text = "Edit Payment";
			}
			else
			{
				headerTextView.Text = "Edit Transfer";
			}

			BillPayManager.Instance.CurrentPayment = payment;

			if (payment.Type == PaymentType.Account2Account)
			{
				payee = new Payee();
				payee.Id = payment.To;
				payee.Name = payment.ToName;
				payee.Account = payment.ToNumber;
				payeeTextView.Text = "Payee";
				payeeValueTextView.Text = payee.Name + " " + payee.Account;
			}
			else
			{
				toAccount = new Account();
				toAccount.Id = payment.To;
				toAccount.Name = payment.ToName;
				toAccount.Number = payment.ToNumber;
				payeeTextView.Text = "To";
				payeeValueTextView.Text = toAccount.Name + " " + toAccount.Number;
			}

			fromAccount = new Account();
			fromAccount.Id = payment.From;
			fromAccount.Name = payment.FromName;
			fromAccount.Number = payment.FromNumber;
			fromValueTextView.Text = fromAccount.Name + " " + fromAccount.Number;

			amount = Math.Round(payment.Amount, 2);
			amountEditText.Text = amount.ToString("C");
			date = BillPayManager.Instance.PaymentDate;
			dateValueTextView.Text = date.ToShortDateString();
			rushOption = payment.Rush;
			rushValueTextView.Text = rushOption.ToString();
		}

		/// <summary>
		/// Switching type discards the manager's current payment through NewPayment or NewTransfer,
		/// but this fragment's own selections are left as they were.
		/// </summary>
		void RadioGroup_CheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
		{
			if (paymentRadio.Checked)
				NewPayment();
			else
				NewTransfer();
		}

		/// <summary>
		/// Binds the payee list, the current pick and the callbacks, registers HideChoosePayee as
		/// the activity's next back action, and adds the chooser over mainView.
		/// </summary>
		public void ShowChoosePayee(List<Payee> payees, Payee selectedPayee)
		{
			if (choosePayeeFragment == null)
			{
				choosePayeeFragment = new iPayChoosePayeeFragment();
			}

			choosePayeeFragment.GoBack = HideChoosePayee;
			choosePayeeFragment.payees = payees;
			choosePayeeFragment.selectedPayee = selectedPayee;
			choosePayeeFragment.SelectPayee = SetPayee;

			AndroidX.Fragment.App.FragmentTransaction ft = ChildFragmentManager.BeginTransaction();
			((LoggedInActivity)Activity).BackActions.Add(HideChoosePayee);
			ft.Add(mainView.Id, choosePayeeFragment, "choosePayeeFragment");
			ft.Commit();
		}

		/// <summary>
		/// Pops the newest back action, which assumes HideChoosePayee was the last one added; Show
		/// and Hide calls must pair in last-in-first-out order.
		/// </summary>
		public void HideChoosePayee()
		{
			if (choosePayeeFragment != null)
			{
				AndroidX.Fragment.App.FragmentTransaction ft = ChildFragmentManager.BeginTransaction();
				((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
				ft.Remove(choosePayeeFragment);
				ft.Commit();
			}
		}

		/// <summary>
		/// Shared by the source and destination buttons; the chooseAccount callback decides which
		/// field the chosen account fills.
		/// </summary>
		public void ShowChooseAccount(List<Account> accts, Account selectedAcct, Action<Account> chooseAccount)
		{
			if (chooseAccountFragment == null)
			{
				chooseAccountFragment = new iPayChooseAccountFragment();
			}

			chooseAccountFragment.GoBack = HideChooseAccount;
			chooseAccountFragment.accounts = accts;
			chooseAccountFragment.selectedAccount = selectedAcct;
			chooseAccountFragment.SelectAccount = chooseAccount;

			AndroidX.Fragment.App.FragmentTransaction ft = ChildFragmentManager.BeginTransaction();
			((LoggedInActivity)Activity).BackActions.Add(HideChooseAccount);
			ft.Add(mainView.Id, chooseAccountFragment, "chooseAccountFragment");
			ft.Commit();
		}

		/// <summary>
		/// Pops the newest back action, matching the entry that ShowChooseAccount pushed.
		/// </summary>
		public void HideChooseAccount()
		{
			if (chooseAccountFragment != null)
			{
				AndroidX.Fragment.App.FragmentTransaction ft = ChildFragmentManager.BeginTransaction();
				((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
				ft.Remove(chooseAccountFragment);
				ft.Commit();
			}
		}

		/// <summary>
		/// Passes the current date so the chooser can mark it; DateTime.MinValue is passed when
		/// none is chosen yet.
		/// </summary>
		public void ShowChooseDate()
		{
			if (chooseDateFragment == null)
			{
				chooseDateFragment = new iPayChooseDateFragment();
			}

			chooseDateFragment.GoBack = HideChooseDate;
			chooseDateFragment.dates = BillPayManager.Instance.ProcessDates;
			chooseDateFragment.selectedDate = date;
			chooseDateFragment.SelectDate = SetDate;

			AndroidX.Fragment.App.FragmentTransaction ft = ChildFragmentManager.BeginTransaction();
			((LoggedInActivity)Activity).BackActions.Add(HideChooseDate);
			ft.Add(mainView.Id, chooseDateFragment, "chooseDateFragment");
			ft.Commit();
		}

		/// <summary>
		/// Pops the newest back action, matching the entry that ShowChooseDate pushed.
		/// </summary>
		public void HideChooseDate()
		{
			if (chooseDateFragment != null)
			{
				AndroidX.Fragment.App.FragmentTransaction ft = ChildFragmentManager.BeginTransaction();
				((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
				ft.Remove(chooseDateFragment);
				ft.Commit();
			}
		}

		/// <summary>
		/// The stored RushOption is converted back to the manager's option type so the chooser can
		/// mark the current choice.
		/// </summary>
		public void ShowChooseRush()
		{
			if (chooseRushFragment == null)
			{
				chooseRushFragment = new iPayChooseRushFragment();
			}

			chooseRushFragment.GoBack = HideChooseRush;
			chooseRushFragment.rushOptions = BillPayManager.Instance.RushOptionsList;
			chooseRushFragment.selectedRushOption = BillPayManager.Instance.ConvertRushOption(rushOption);
			chooseRushFragment.SelectRushOption = SetRushOption;

			AndroidX.Fragment.App.FragmentTransaction ft = ChildFragmentManager.BeginTransaction();
			((LoggedInActivity)Activity).BackActions.Add(HideChooseRush);
			ft.Add(mainView.Id, chooseRushFragment, "chooseRushFragment");
			ft.Commit();
		}

		/// <summary>
		/// Pops the newest back action, matching the entry that ShowChooseRush pushed.
		/// </summary>
		public void HideChooseRush()
		{
			if (chooseRushFragment != null)
			{
				AndroidX.Fragment.App.FragmentTransaction ft = ChildFragmentManager.BeginTransaction();
				((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
				ft.Remove(chooseRushFragment);
				ft.Commit();
			}
		}
	}
}
