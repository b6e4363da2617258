/*
 * Supplies rows for a list of past person-to-person payments. Each row shows the drafted date
 * split into month, day and year, the recipient's name and email, the source account, the amount
 * split into dollars and cents with a separate minus sign, and the status. Rows are addressed by
 * position in the list passed to the constructor; callers get the payment object through GetRow,
 * because GetItem returns null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace AndroidMobileBanking
{
    class P2PHistoryAdapter : BaseAdapter
    {
        List<DeviceBanking.DTO.P2PPayment> items
        {
            get;
            set;
        }
        Android.App.Activity context;

        /// <summary>
        /// The list is held by reference and is not copied.
        /// </summary>
        public P2PHistoryAdapter(Activity context, List<DeviceBanking.DTO.P2PPayment> payments)
        {
            this.context = context;
            items = payments;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A new view is inflated for every row and convertView is not reused.
            View view = context.LayoutInflater.Inflate(Resource.Layout.P2paymenthistorydetail, parent, false);
            DeviceBanking.DTO.P2PPayment details = items.ElementAt(position);
            TextView monthTextView = view.FindViewById<TextView>(Resource.Id.monthTextView);
            // DraftedDate.Value throws InvalidOperationException when the date is null. The month
            // name comes from the current culture and is cut to three letters, for example
            // "September" gives "Sep".
            monthTextView.Text = details.DraftedDate.Value.ToString("MMMM").Substring(0, 3);
            string day = details.DraftedDate.Value.Day.ToString();
            // Single-digit days are zero-padded, so 5 becomes "05".
            if (day.Length == 1) day = "0" + day;
            TextView dayTextView = view.FindViewById<TextView>(Resource.Id.dayTextView);
            dayTextView.Text = day;
            TextView yearTextView = view.FindViewById<TextView>(Resource.Id.yearTextView);
            yearTextView.Text = details.DraftedDate.Value.ToString("yyyy");
            monthTextView.SetTextColor(Colors.CurrencyTextColor);
            dayTextView.SetTextColor(Colors.CurrencyTextColor);
            yearTextView.SetTextColor(Colors.CurrencyTextColor);
            TextView transferFromTextView = view.FindViewById<TextView>(Resource.Id.toTextView);
            transferFromTextView.Text = details.DepositTransaction.Name + " " + details.DepositTransaction.Email;
            transferFromTextView.SetTextColor(Colors.AccountCellTextColor);
            TextView accountTextView = view.FindViewById<TextView>(Resource.Id.accountTextView);
            accountTextView.Text = details.WithdrawalTransaction.FormattedAccountType + " " + details.WithdrawalTransaction.FormattedAccountNumber;
            accountTextView.SetTextColor(Colors.AccountCellSecondaryTextColor);
            TextView dollarSignTextView = view.FindViewById<TextView>(Resource.Id.dollarSignTextView);
            TextView minusTextView = view.FindViewById<TextView>(Resource.Id.minusTextView);
            TextView dollarsTextView = view.FindViewById<TextView>(Resource.Id.dollarsTextView);
            TextView centsTextView = view.FindViewById<TextView>(Resource.Id.centsTextView);
            dollarSignTextView.SetTextColor(Colors.CurrencyTextColor);
            minusTextView.SetTextColor(Colors.CurrencyTextColor);
            dollarsTextView.SetTextColor(Colors.CurrencyTextColor);
            centsTextView.SetTextColor(Colors.CurrencyTextColor);
            decimal amount = details.WithdrawalTransaction.Amount;
            string final = "";
            // A negative amount is made positive and the separate minus view is shown instead.
            // "N2" with the invariant culture gives a fixed layout, for example 1234.5 becomes
            // "1,234.50" and -20 becomes "20.00".
            if (amount < 0)
            {
                final = (amount * -1).ToString("N2", CultureInfo.InvariantCulture);
                minusTextView.Visibility = ViewStates.Visible;
            }
            else
            {
                final = amount.ToString("N2", CultureInfo.InvariantCulture);
                minusTextView.Visibility = ViewStates.Gone;
            }
            // With two decimals always present, the last three characters are the point and the
            // cents: "1,234.50" gives dollars "1,234" and cents "50".
            dollarsTextView.Text = final.Substring(0, final.Length - 3);
            centsTextView.Text = final.Substring(final.Length - 2, 2);
            TextView statusTextView = view.FindViewById<TextView>(Resource.Id.statusTextView);
            statusTextView.Text = details.Status;
            statusTextView.SetTextColor(Colors.BlackWhiteTextColor);
            return view;
        }

        public override int Count
        {
            get { return items.Count(); }
        }

        /// <summary>
        /// Returns the payment object at a position, which GetItem does not provide.
        /// </summary>
        public DeviceBanking.DTO.P2PPayment GetRow(int position)
        {
            return items.ElementAt(position);
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        /// <summary>
        /// The row position is used as the id, so ids are not stable if the list changes.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }
    }
}
