/*
 * Supplies pending deposit rows to a list through BaseAdapter. GetView inflates a new row on every
 * call, splits the deposit date into a month abbreviation, a two-digit day and a year, and splits
 * the amount into a whole part and cents. GetItem returns null, so callers get the data through
 * GetRow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

using DeviceBanking.DTO;

namespace AndroidMobileBanking
{
    public class PendingDepositsAdapter : BaseAdapter
    {
        Activity context;
        List<PendingDepositListItem> items { get; set; }

        public PendingDepositsAdapter(Activity context, List<PendingDepositListItem> pendingDeposits)
        {
            this.context = context;
            items = pendingDeposits;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // convertView is not reused, so each call inflates a new row layout.
            var item = (RelativeLayout)context.LayoutInflater.Inflate(Resource.Layout.pending_deposit_item, parent, false);

            var rowItem = items.ElementAt(position);

            var month = item.FindViewById<TextView>(Resource.Id.item_month);
            // Takes the first three letters of the full month name, so "September" becomes "Sep".
            // The name comes from the current culture, so it depends on the device language.
            month.Text = rowItem.Date.ToString("MMMM").Substring(0, 3);

            // Pads single-digit days: day 7 gives "07", while 12 stays "12".
            var day = rowItem.Date.Day.ToString();
            if (day.Length == 1)
            {
                day = "0" + day;
            }
            var d = item.FindViewById<TextView>(Resource.Id.item_day);
            d.Text = day;

            var year = item.FindViewById<TextView>(Resource.Id.item_year);
            year.Text = rowItem.Date.ToString("yyyy");

            var itemTitle = item.FindViewById<TextView>(Resource.Id.item_title);
            itemTitle.Text = rowItem.AccountType + " " + rowItem.MaskedAccountNumber;

            var itemSubtitle = item.FindViewById<TextView>(Resource.Id.item_subtitle);
            itemSubtitle.Text = rowItem.CustomText;

            var amount = item.FindViewById<TextView>(Resource.Id.item_amount);
            var idollar = item.FindViewById<TextView>(Resource.Id.currency_dollar_icon);
            var iamount = item.FindViewById<TextView>(Resource.Id.currency_amount);
            var icent = item.FindViewById<TextView>(Resource.Id.currency_cent);

            // The amount goes through its string form and back with the current culture, giving a
            // double.
            var itemAmount = double.Parse(rowItem.Amount.ToString());
            string cost = "";
            // Negative amounts are shown as their absolute value with the dollar icon visible, and
            // other amounts hide the icon. For example, -25.5 gives "25.50" with the icon shown.
            if (itemAmount < 0)
            {
                // InvariantCulture fixes "." as the decimal mark and "," as the group separator,
                // which the substring split below relies on.
                cost = (itemAmount * -1).ToString("N2", CultureInfo.InvariantCulture);
                idollar.Visibility = ViewStates.Visible;
            }
            else
            {
                cost = itemAmount.ToString("N2", CultureInfo.InvariantCulture);
                idollar.Visibility = ViewStates.Gone;
            }

            // The amount ends in exactly two decimal digits: "1,234.56" becomes "1,234" for the
            // amount and "56" for the cents.
            iamount.Text = cost.Substring(0, cost.Length - 3);
            icent.Text = cost.Substring(cost.Length - 2, 2);
            // Colors are set only in dark mode; otherwise the row keeps the colors from its
            // layout.
            if (Colors.IsDarkMode)
            {
                month.SetTextColor(Colors.CurrencyTextColor);
                d.SetTextColor(Colors.CurrencyTextColor);
                year.SetTextColor(Colors.CurrencyTextColor);
                itemTitle.SetTextColor(Colors.AccountCellTextColor);
                itemSubtitle.SetTextColor(Colors.AccountCellSecondaryTextColor);
                amount.SetTextColor(Colors.CurrencyTextColor);
                idollar.SetTextColor(Colors.CurrencyTextColor);
                iamount.SetTextColor(Colors.CurrencyTextColor);
                icent.SetTextColor(Colors.CurrencyTextColor);
            }

            //Finally return the view
            return item;
        }

        public override int Count
        {
            get { return items.Count(); }
        }

        /// <summary>
        /// ElementAt throws ArgumentOutOfRangeException for a position outside the list.
        /// </summary>
        public PendingDepositListItem GetRow(int position)
        {
            return items.ElementAt(position);
        }

        /// <summary>
        /// Returns no Java object, so the row data is reachable only through GetRow.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        /// <summary>
        /// Uses the position as the id, so ids follow the order of the list rather than the
        /// deposits themselves.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }
    }
}
