/*
 * List adapter that turns each scheduled transfer into a cell. The cell holds a split date (short
 * month, two-digit day, year), the from and to accounts, and the amount split into whole and cents
 * parts with a separate minus sign. Rows are shown in the order of the list given and read back
 * through GetRow.
 */
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Android.App;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using DeviceBanking.DTO;
using Java.Lang;
using Object = Java.Lang.Object;

namespace AndroidMobileBanking
{
    public class ScheduledTransfersAdapter : BaseAdapter
    {
        private Activity context;

        /// <summary>
        /// Stored as the reference passed in; the adapter neither sorts nor filters it.
        /// </summary>
        List<ScheduledTransfer> items { get; set; }

        public ScheduledTransfersAdapter(Activity context, List<ScheduledTransfer> transfers)
        {
            this.context = context;
            items = transfers;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A new cell is inflated on each call rather than reusing convertView.
            RelativeLayout parentLayout = (RelativeLayout)context.LayoutInflater.Inflate(Resource.Layout.ScheduledTransferCell, parent, false);

            ScheduledTransfer transfer = items.ElementAt(position);

            TextView monthTextView = parentLayout.FindViewById<TextView>(Resource.Id.monthTextView);
            // The full month name in the current culture, cut to its first three characters:
            // "September" becomes "Sep".
            monthTextView.Text = transfer.TranDate.ToString("MMMM").Substring(0, 3);

            string day = transfer.TranDate.Day.ToString();
            // Pads single-digit days, so day 5 shows as "05".
            if(day.Length == 1)
            {
                day = "0" + day;
            }
            TextView dayTextView = parentLayout.FindViewById<TextView>(Resource.Id.dayTextView);
            dayTextView.Text = day;

            TextView yearTextView = parentLayout.FindViewById<TextView>(Resource.Id.yearTextView);
            yearTextView.Text = transfer.TranDate.ToString("yyyy");

            TextView fromTextView = parentLayout.FindViewById<TextView>(Resource.Id.fromTextView);
            fromTextView.Text = "From " + transfer.FromDisplay;

            TextView toTextView = parentLayout.FindViewById<TextView>(Resource.Id.toTextView);
            toTextView.Text = "To " + transfer.ToDisplay;

            TextView dollarsTextView = parentLayout.FindViewById<TextView>(Resource.Id.dollarsTextView);
            TextView minusTextView = parentLayout.FindViewById<TextView>(Resource.Id.minusTextView);
            TextView centsTextView = parentLayout.FindViewById<TextView>(Resource.Id.centsTextView);
            TextView dotTextView = parentLayout.FindViewById<TextView>(Resource.Id.dotTextView);

            double amount = transfer.Amount;
            string amountString = "";
            // The sign goes in minusTextView, so the text always holds the absolute value: -1234.5
            // gives "1,234.50" with the minus shown.
            if (amount < 0)
            {
                // "N2" with InvariantCulture always gives a comma group separator, a period and
                // exactly two decimals, which the split below relies on.
                amountString = (amount * -1).ToString("N2", CultureInfo.InvariantCulture);
                minusTextView.Visibility = ViewStates.Visible;
            }
            else
            {
                amountString = amount.ToString("N2", CultureInfo.InvariantCulture);
                minusTextView.Visibility = ViewStates.Gone;
            }
            // The last three characters are taken to be a separator and two cents digits:
            // "1,234.56" gives "1,234" and "56".
            // Despite the view names, centsTextView receives the whole-dollar part and dotTextView
            // receives the cents.
            centsTextView.Text = amountString.Substring(0, amountString.Length - 3);
            dotTextView.Text = amountString.Substring(amountString.Length - 2, 2);

            // Dark mode recolors the date, account and amount text. Otherwise the layout colors
            // stay.
            if (Colors.IsDarkMode)
            {
                monthTextView.SetTextColor(Colors.CurrencyTextColor);
                dayTextView.SetTextColor(Colors.CurrencyTextColor);
                yearTextView.SetTextColor(Colors.CurrencyTextColor);
                fromTextView.SetTextColor(Colors.AccountCellTextColor);
                toTextView.SetTextColor(Colors.AccountCellSecondaryTextColor);

                dollarsTextView.SetTextColor(Colors.CurrencyTextColor);
                minusTextView.SetTextColor(Colors.CurrencyTextColor);
                centsTextView.SetTextColor(Colors.CurrencyTextColor);
                dotTextView.SetTextColor(Colors.CurrencyTextColor);
            }

            return parentLayout;
        }

        public override int Count
        {
            get { return items.Count(); }
        }

        /// <summary>
        /// Returns the transfer itself, which GetItem does not. A position outside the list throws.
        /// </summary>
        public ScheduledTransfer GetRow(int position)
        {
            return items.ElementAt(position);
        }

        public override Object GetItem(int position)
        {
            return null;
        }

        /// <summary>
        /// The row id is just the position.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }
    }
}
