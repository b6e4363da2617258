/*
 * Binds a list of history items to RecyclerView rows. Each row is drawn either as a header row or
 * as a transaction row, with date, description, an amount split into dollars and cents, and a
 * running balance or percentage. OnCreateViewHolder inflates a row once, looks up and colours its
 * text views, and wires one click handler. OnBindViewHolder then stores the current item in the
 * holder and resets every view's text and visibility, because a recycled row still carries the
 * state of the item it showed before. The click callback reports the item held by the holder at
 * click time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using DataAccess;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace AndroidMobileBanking
{
	public class AccountHistoryAdapter : RecyclerView.Adapter
	{
		public class AccountHistoryAdapterClickEventArgs : EventArgs
		{
			public View View { get; set; }
			public int Position { get; set; }
		}

		public class HistoryViewHolder : RecyclerView.ViewHolder
		{
			public View View { get; set; }
			/// <summary>
			/// Set on every bind. The row's click handler reads it when the click happens, so a
			/// recycled row reports the item it currently shows rather than the one it was created
			/// for.
			/// </summary>
			public HistoryItem historyItem { get; set; }
			public TextView monthTextView { get; set; }
			public TextView dayTextView { get; set; }
			public TextView yearTextView { get; set; }
			public TextView descriptionTextView { get; set; }
			public TextView titleTextView { get; set; }
			public TextView dollarSign { get; set; }
			public TextView minusTextView { get; set; }
			public TextView dollarTextView { get; set; }
			public TextView centsTextView { get; set; }
			public TextView runningBalanceTextView { get; set; }
			public TextView percentTextView { get; set; }

			public HistoryViewHolder (View itemView)
				: base (itemView)
			{
				View = itemView;

				monthTextView = ItemView.FindViewById<Android.Widget.TextView>(Resource.Id.monthTextView);
				dayTextView = ItemView.FindViewById<TextView> (Resource.Id.dayTextView);
				yearTextView = ItemView.FindViewById<TextView> (Resource.Id.yearTextView);
				descriptionTextView = ItemView.FindViewById<TextView> (Resource.Id.descriptionTextView);
				titleTextView = ItemView.FindViewById<TextView> (Resource.Id.titleText);
				dollarSign = ItemView.FindViewById<TextView> (Resource.Id.dollarSign);
				minusTextView = ItemView.FindViewById<TextView> (Resource.Id.minusTextView);
				dollarTextView = ItemView.FindViewById<TextView> (Resource.Id.dollarTextView);
				centsTextView = ItemView.FindViewById<TextView> (Resource.Id.centsTextView);
				runningBalanceTextView = ItemView.FindViewById<TextView> (Resource.Id.balanceTextView);
				percentTextView = ItemView.FindViewById<TextView> (Resource.Id.percentTextView);

				// Colours are applied once per holder because they do not depend on the item. The
				// title uses the header text colour from settings.
				monthTextView.SetTextColor (Colors.CurrencyTextColor);
				dayTextView.SetTextColor (Colors.CurrencyTextColor);
				yearTextView.SetTextColor (Colors.CurrencyTextColor);
				descriptionTextView.SetTextColor (Colors.AccountCellTextColor);
				titleTextView.SetTextColor (AndroidMobileBanking.ParseColor (Settings.Instance.HeaderTextColor));
				dollarSign.SetTextColor (Colors.CurrencyTextColor);
				minusTextView.SetTextColor (Colors.CurrencyTextColor);
				dollarTextView.SetTextColor (Colors.CurrencyTextColor);
				centsTextView.SetTextColor (Colors.CurrencyTextColor);
				runningBalanceTextView.SetTextColor (Colors.AccountCellTextColor);
				percentTextView.SetTextColor (Colors.CurrencyTextColor);
			}
		}

		/// <summary>
		/// ItemCount reads this list's Count, so it must not be null. Assigning a new list does not
		/// notify the RecyclerView by itself.
		/// </summary>
		public List<HistoryItem> items { get; set; }

		public AccountHistoryAdapter (List<HistoryItem> history, Action<HistoryItem> onItemSelected)
		{
			items = history;
			RowClicked = onItemSelected;
		}

		public override int ItemCount => items.Count;

		Action<HistoryItem> RowClicked;

		public override RecyclerView.ViewHolder OnCreateViewHolder (ViewGroup parent, int viewType)
		{
			View itemView = LayoutInflater.From ( parent.Context).Inflate (Resource.Layout.accounthistorylistitem, parent, false);
			AccountHistoryAdapter.HistoryViewHolder HistoryVH = new AccountHistoryAdapter.HistoryViewHolder (itemView);

			// The handler is attached once per created view, not per bind, so rebinding never
			// stacks handlers. It passes the holder's historyItem as it stands when clicked.
			itemView.Click += (sender, e) => RowClicked(HistoryVH.historyItem);

			return HistoryVH;
		}

		public override void OnBindViewHolder (RecyclerView.ViewHolder holder, int position)
		{
			AccountHistoryAdapter.HistoryViewHolder vh = holder as AccountHistoryAdapter.HistoryViewHolder;
			HistoryItem DetailsAccountItem = items [position];
			vh.historyItem = DetailsAccountItem;

			// The full month name is cut to its first three letters in the current culture, so
			// "September" becomes "Sep".
			vh.monthTextView.Text = DetailsAccountItem.TranDate.ToString ("MMMM").Substring (0, 3);
			// The day is padded to two digits: 5 gives "05", while 15 stays "15".
			string day = DetailsAccountItem.TranDate.Day.ToString ();
			if (day.Length == 1) {
				day = "0" + day;
			}
			vh.dayTextView.Text = day;
			vh.yearTextView.Text = DetailsAccountItem.TranDate.ToString ("yyyy");

			// Memo-posted items get a "* " prefix in the row description. The title text below
			// keeps the plain description.
			if (DetailsAccountItem.IsMemoPost) {
				vh.descriptionTextView.Text = "* " + DetailsAccountItem.Description;
			} else {
				vh.descriptionTextView.Text = DetailsAccountItem.Description;
			}

			vh.titleTextView.Text = DetailsAccountItem.Description;

			double theAmount = DetailsAccountItem.Amount;
			string amountString = "";

			// Negative amounts are shown as their absolute value. The separate minus view is shown
			// unless GroupName is "Amount". For example, -42.5 in any other group shows "42.50"
			// with the minus visible. InvariantCulture fixes "." as the decimal mark, which the
			// dollars/cents split below depends on.
			if (theAmount < 0) {
					if (DetailsAccountItem.GroupName != "Amount") {
						amountString = (theAmount * -1).ToString ("N2", CultureInfo.InvariantCulture);
						vh.minusTextView.Visibility = ViewStates.Visible;
					} else {
						amountString = (theAmount * -1).ToString ("N2", CultureInfo.InvariantCulture);
						vh.minusTextView.Visibility = ViewStates.Gone;
					}
			} else {
				amountString = theAmount.ToString ("N2", CultureInfo.InvariantCulture);
				vh.minusTextView.Visibility = ViewStates.Gone;
			}

			// The amount text is split around a two-digit cents part, so "1,234.56" gives dollars
			// "1,234" and cents "56".
			vh.dollarTextView.Text = amountString.Substring (0, amountString.Length - 3);
			vh.centsTextView.Text = amountString.Substring (amountString.Length - 2, 2);
			// Balance text is set only when RunningBalance has a value. When it has none, the
			// visibility rules below hide the view, so leftover text from a recycled row is never
			// seen.
			vh.runningBalanceTextView.SetTextColor (Colors.AccountCellTextColor);
			if (DetailsAccountItem.RunningBalance != null) {
				vh.runningBalanceTextView.Text = "Balance: " + DetailsAccountItem.RunningBalance.Value.ToString ("C");
			}

			// Amount times 100, with its default string form and every "-" removed. For example,
			// -0.25 gives "25%".
			vh.percentTextView.Text = ((DetailsAccountItem.Amount * 100).ToString () + "%").Replace ("-", "");
			vh.percentTextView.SetTextColor (Colors.CurrencyTextColor);

			// Title rows take the header background from settings and show only the title text.
			if (DetailsAccountItem.IsTitle) {
				vh.View.SetBackgroundColor (AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));

				vh.monthTextView.Visibility = ViewStates.Gone;
				vh.dayTextView.Visibility = ViewStates.Gone;
				vh.yearTextView.Visibility = ViewStates.Gone;
				vh.descriptionTextView.Visibility = ViewStates.Gone;
				vh.titleTextView.Visibility = ViewStates.Visible;
				vh.dollarSign.Visibility = ViewStates.Gone;
				vh.minusTextView.Visibility = ViewStates.Gone;
				vh.dollarTextView.Visibility = ViewStates.Gone;
				vh.centsTextView.Visibility = ViewStates.Gone;
				vh.percentTextView.Visibility = ViewStates.Gone;
				vh.runningBalanceTextView.Visibility = ViewStates.Gone;
			} else {
				// Non-title rows reset the background and visibilities explicitly, since a
				// recycled view may last have shown a title row.
				vh.View.SetBackgroundColor (Android.Graphics.Color.Transparent);

				vh.monthTextView.Visibility = ViewStates.Visible;
				vh.dayTextView.Visibility = ViewStates.Visible;
				vh.yearTextView.Visibility = ViewStates.Visible;
				vh.descriptionTextView.Visibility = ViewStates.Visible;
				vh.titleTextView.Visibility = ViewStates.Gone;
				vh.dollarSign.Visibility = ViewStates.Visible;

					if (DetailsAccountItem.Amount < 0) {
						if (DetailsAccountItem.GroupName != "Amount") {
							vh.minusTextView.Visibility = ViewStates.Visible;
						}
					}

				vh.dollarTextView.Visibility = ViewStates.Visible;
				vh.centsTextView.Visibility = ViewStates.Visible;
				vh.percentTextView.Visibility = ViewStates.Visible;
				vh.runningBalanceTextView.Visibility = ViewStates.Visible;

				// The date is made Invisible rather than Gone so the row keeps its space and the
				// columns stay aligned.
				if (!DetailsAccountItem.ShowDate || DetailsAccountItem.Description == "Starting Balance") {
					vh.monthTextView.Visibility = ViewStates.Invisible;
					vh.dayTextView.Visibility = ViewStates.Invisible;
					vh.yearTextView.Visibility = ViewStates.Invisible;
				}

				// The balance shows only when it has a value, ShowBalanceInfo is true, the
				// description is not exactly "Starting Balance", and the lower-cased description
				// does not contain "interest rate".
				if (!(DetailsAccountItem.RunningBalance != null && DetailsAccountItem.ShowBalanceInfo && !(DetailsAccountItem.Description == "Starting Balance")) || DetailsAccountItem.Description.ToLower ().Contains ("interest rate")) {
					vh.runningBalanceTextView.Visibility = ViewStates.Gone;
				}

				// Interest-rate rows show the percentage in place of the amount. Every other row
				// hides the percentage.
				if (DetailsAccountItem.Description.ToLower ().Contains ("interest rate")) {
					vh.dollarSign.Visibility = ViewStates.Gone;
					vh.minusTextView.Visibility = ViewStates.Gone;
					vh.dollarTextView.Visibility = ViewStates.Gone;
					vh.centsTextView.Visibility = ViewStates.Gone;
				} else {
					vh.percentTextView.Visibility = ViewStates.Gone;
				}
			}
		}
	}
}
