/*
 * Confirms a submitted transfer by showing its amount, accounts, date, optional trace number and,
 * when enabled, a notice that it was sent after the daily cutoff. The host sets the public
 * properties before the view is created; OnCreateView styles the controls and calls LoadTransfer,
 * which reads them to fill the text. Both buttons invoke GoBack, and the accounts button then asks
 * LoggedInActivity to show the Accounts menu fragment.
 */
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using AndroidX.Fragment.App;

namespace AndroidMobileBanking
{
	public class TransfersSuccessFragment : Fragment
	{
		public Action GoBack {get; set;}

		TextView completeTextView {get; set;}
		TextView amountTextView { get; set; }
		TextView fromAccountTextView { get; set; }
		TextView toAccountTextView { get; set; }
		TextView dateTextView { get; set; }
		TextView traceTextView { get; set; }
		TextView cutoffTextView { get; set; }

		Button accountsButton { get; set; }
		Button newTransferButton { get; set; }

		/// <summary>
		/// Recurring transfers are always labeled as scheduled, even when dated today.
		/// </summary>
		public bool isRecurring{ get; set;}
		public double amount { get; set; }
		public DeviceBanking.DTO.Account fromAccount { get; set; }
		public DeviceBanking.DTO.Account toAccount { get; set; }
		public DateTime transferDate { get; set; }
		/// <summary>
		/// Trace number from the transfer result; null or whitespace hides the trace line.
		/// </summary>
		public string trace { get; set; }

		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate (Resource.Layout.TransfersSuccess, container, false);
			view.FindViewById<RelativeLayout>(Resource.Id.rl_transferSuccessBody).SetBackgroundColor(Colors.CellBackgroundColor);
			completeTextView = view.FindViewById<TextView> (Resource.Id.completeTextView);
			completeTextView.SetTextColor (Colors.AccountCellTextColor);

			amountTextView = view.FindViewById<TextView> (Resource.Id.amountTextView);
			amountTextView.SetTextColor (Colors.CurrencyTextColor);

			fromAccountTextView = view.FindViewById<TextView> (Resource.Id.fromAccountTextView);
			fromAccountTextView.SetTextColor(Colors.BlackWhiteTextColor);

			view.FindViewById<TextView> (Resource.Id.fromTextView).SetTextColor (Colors.BlackWhiteTextColor);

			toAccountTextView = view.FindViewById<TextView> (Resource.Id.toAccountTextView);
			toAccountTextView.SetTextColor(Colors.BlackWhiteTextColor);

			dateTextView = view.FindViewById<TextView> (Resource.Id.dateTextView);
			dateTextView.SetTextColor (Colors.BlackWhiteTextColor);

			traceTextView = view.FindViewById<TextView> (Resource.Id.traceTextView);
			traceTextView.SetTextColor (Colors.BlackWhiteTextColor);

			cutoffTextView = view.FindViewById<TextView> (Resource.Id.cutoffTextView);
			cutoffTextView.SetTextColor (Colors.BlackWhiteTextColor);

			accountsButton = view.FindViewById<Button> (Resource.Id.accountsButton);
			accountsButton.SetTextColor (Color.ParseColor(Settings.Instance.HeaderTextColor));
			accountsButton.SetBackgroundColor (Color.ParseColor(Settings.Instance.HeaderBackgroundColor));
			accountsButton.Click += (a, c) => {
				GoBack();
				((LoggedInActivity)Activity).ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.Accounts);
			};
			newTransferButton = view.FindViewById<Button> (Resource.Id.newTransferButton);
			newTransferButton.SetTextColor (Color.ParseColor(Settings.Instance.HeaderTextColor));
			newTransferButton.SetBackgroundColor (Color.ParseColor(Settings.Instance.HeaderBackgroundColor));
			newTransferButton.Click += (a, c) => {
				GoBack();
			};

			LoadTransfer ();
			return view;
		}

		public void LoadTransfer(){
			// Both dates are cut to midnight so only the calendar day is compared: a transfer
			// dated today at 15:00 counts as today, one dated tomorrow does not.
			var currentDate = new DateTime (DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
			var newDate = new DateTime (transferDate.Year, transferDate.Month, transferDate.Day);
			// Currency format follows the current culture, e.g. 12.5 shows as $12.50 under en-US.
			amountTextView.Text = amount.ToString ("C");
			fromAccountTextView.Text = fromAccount.Display;
			toAccountTextView.Text = toAccount.Display;

			// Complete only for a one-time transfer dated today; future-dated or recurring
			// transfers read Scheduled.
			if (!isRecurring && newDate == currentDate) {
				completeTextView.Text = "Transfer Complete";
			} else {
				completeTextView.Text = "Transfer Scheduled";
			}
			dateTextView.Text = "Transfer Date: " + transferDate.ToShortDateString ();

			if (string.IsNullOrWhiteSpace (trace)) {
				traceTextView.Visibility = ViewStates.Gone;
			} else {
				traceTextView.Visibility = ViewStates.Visible;
				traceTextView.Text = "Trace Number: " + trace;
			}

			// Hidden by default so the notice appears only when every check below passes.
			cutoffTextView.Visibility = ViewStates.Gone;
			// The setting must read True or False; bool.Parse throws on any other text.
			if (bool.Parse (Settings.Instance.TransferCutoffCheckEnabled)) {
				TimeSpan parsedCutoff = new TimeSpan ();
				// If parsing fails, parsedCutoff stays zero, which the next check treats as no
				// cutoff; a configured 00:00 is likewise ignored.
				TimeSpan.TryParse (Settings.Instance.TransferCutoffTime, out parsedCutoff);

				if (parsedCutoff != new TimeSpan ()) {
					DateTime now = DateTime.Now;

					// Compares time of day only: with a 16:00 cutoff, a transfer submitted at
					// 16:30 shows the notice and one at 15:59 does not.
					if (now.TimeOfDay > parsedCutoff) {
						cutoffTextView.Visibility = ViewStates.Visible;
						// The pending date comes from session data, not from the transfer date.
						cutoffTextView.Text = "Notice: Since this transfer was submitted after the cutoff time, it will be pending until the end of business on " + DataAccess.TransactionManager.SessionData.NextProcessingDate.ToShortDateString();
					}
				}
			}
		}
	}
}
