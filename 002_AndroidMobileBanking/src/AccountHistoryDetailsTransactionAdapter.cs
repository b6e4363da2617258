/*
 * A BaseAdapter that lists the documents attached to a transaction. Each row shows "Check # n" or
 * "Deposit Ticket", the amount split into dollars and cents, and a forward arrow chosen by theme.
 * GetView inflates a fresh row on every call and ignores convertView, so no state carries over
 * between rows. GetItem returns null; GetRow gives the TransactionDocument at a position, and
 * GetItemId is just the position.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using DeviceBanking.DTO;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Globalization;
using DataAccess;

namespace AndroidMobileBanking
{ 
    public class AccountHistoryDetailsTransactionAdapter : BaseAdapter
    {
        private Activity context;
        public List<TransactionDocument> items { get; set; }

        public AccountHistoryDetailsTransactionAdapter(Activity context, List<TransactionDocument> tranDoc)
        {
            this.context = context;
            this.items = tranDoc;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = context.LayoutInflater.Inflate(Resource.Layout.accounthistorytransactiondocumentrow, parent, false);
            var row = items.ElementAt(position);

            TextView miscellaneousText = view.FindViewById<TextView>(Resource.Id.miscTextView);
            // A CheckNr of 0 means the document has no check number, and such rows are labelled as
            // a deposit ticket.
            if (row.CheckNr != 0)
            {
                miscellaneousText.Text = "Check # " + row.CheckNr;
            }
            else
            {
                miscellaneousText.Text = "Deposit Ticket";
            }

            TextView dollarValue = view.FindViewById<TextView>(Resource.Id.dollarTextView);
            TextView detailLine = view.FindViewById<TextView>(Resource.Id.detailLString);
            TextView cents = view.FindViewById<TextView>(Resource.Id.centsTextView);

            // The amount is shown as its absolute value with no minus sign. Negative amounts get
            // one fixed colour and the rest another, so the colour is the only sign cue.
            // InvariantCulture keeps "." as the decimal mark, which the split below needs.
            Double theAmount = (double)row.Amount;
            string amountString = "";
            if (theAmount < 0)
            {
                amountString = (theAmount * -1).ToString("N2", CultureInfo.InvariantCulture);
                detailLine.SetTextColor(AndroidMobileBanking.ParseColor("#FF7b7d80"));
                dollarValue.SetTextColor(AndroidMobileBanking.ParseColor("#FF7b7d80"));
                cents.SetTextColor(AndroidMobileBanking.ParseColor("#FF7b7d80"));
            }
            else
            {
                amountString = (theAmount).ToString("N2", CultureInfo.InvariantCulture);
                detailLine.SetTextColor(AndroidMobileBanking.ParseColor("#FF2b3342"));
                dollarValue.SetTextColor(AndroidMobileBanking.ParseColor("#FF2b3342"));
                cents.SetTextColor(AndroidMobileBanking.ParseColor("#FF2b3342"));
            }

            // The same split as the history list: "250.00" gives dollars "250" and cents "00".
            dollarValue.Text = amountString.Substring(0, amountString.Length - 3);
            cents.Text = amountString.Substring(amountString.Length - 2, 2);

            var imageView = view.FindViewById<ImageView>(Resource.Id.rowArrow);

            // The arrow drawable follows the app's dark-mode flag.
            if (Colors.IsDarkMode)
            {
                imageView.SetImageResource(Resource.Drawable.forward_arrow_dark);
            }
            else
            {
                imageView.SetImageResource(Resource.Drawable.forward_arrow);
            }

            return view;
        }

        public override int Count
        {
            // On a List, LINQ Count() returns the list's Count property.
            get { return items.Count(); }
        }

        /// <summary>
        /// Gives callers the typed row, since GetItem returns null.
        /// </summary>
        public TransactionDocument GetRow(int position)
        {
            return items.ElementAt(position);
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            return position;
        }
    }
}
