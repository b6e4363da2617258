/*
 * Adapts a list of ACH and wire authorization items to ListView rows. GetView inflates an
 * AuthorizeCell for each position and fills in a date block, a batch label and an amount split
 * into dollars and cents. GetRow hands the raw item to callers such as a row tap handler, while
 * GetItem returns null. Count and GetRow read the public items list directly, so after that list
 * is replaced the list view only follows once NotifyDataSetChanged is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Interop;
using DeviceBanking.DTO;

namespace AndroidMobileBanking
{
	class AuthorizeAdapter : BaseAdapter
    {
        Activity context;
        public List<AuthorizeItem> items { get; set; }

		public AuthorizeAdapter(Activity context, List<AuthorizeItem> authItems)
		{
			this.context = context;
			items = authItems;
		}

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            RelativeLayout view = (RelativeLayout)context.LayoutInflater.Inflate(Resource.Layout.AuthorizeCell, parent, false);

            AuthorizeItem authItem = items.ElementAt(position);

            View view1 = view.FindViewById<View>(Resource.Id.v_Divider);
            // The divider is hidden on the first row so that lines appear only between rows.
            if (position == 0)
            {
                view1.Visibility = ViewStates.Gone;
            } else {
                view1.Visibility = ViewStates.Visible;
            }

            TextView monthTextView = view.FindViewById<TextView>(Resource.Id.monthTextView);
            // The full month name is cut to its first three letters, so for example January gives
            // "Jan".
            monthTextView.Text = authItem.EffectiveDate.ToString("MMMM").Substring(0,3);

           	string day = authItem.EffectiveDate.Day.ToString();
         	// Days below 10 are zero-padded, so day 5 shows as "05".
         	if (day.Length == 1)
         	{
         		day = "0" + day;
         	}
            TextView dayTextView = view.FindViewById<TextView>(Resource.Id.dayTextView);
            dayTextView.Text = day;

            TextView yearTextView = view.FindViewById<TextView>(Resource.Id.yearTextView);
            yearTextView.Text = authItem.EffectiveDate.ToString("yyyy");

            // Colors
            monthTextView.SetTextColor(Colors.CurrencyTextColor);
            dayTextView.SetTextColor(Colors.CurrencyTextColor);
            yearTextView.SetTextColor(Colors.CurrencyTextColor);

            // Items not marked as ACH are labelled as wire transfers; only the ACH label carries
            // the batch name.
            if (authItem.isACH == true)
            {
                view.FindViewById<TextView>(Resource.Id.achBatchNameTextView).Text = "ACH: " + authItem.BatchName;
            } else {
                view.FindViewById<TextView>(Resource.Id.achBatchNameTextView).Text = "Wire Transfer";
            }

            view.FindViewById<TextView>(Resource.Id.achBatchNameTextView).SetTextColor(Colors.AccountCellTextColor);
            view.FindViewById<TextView>(Resource.Id.totalTextView).SetTextColor(Colors.AccountCellSecondaryTextColor);

            TextView amountDollarsTextView = view.FindViewById<TextView>(Resource.Id.amountDollarsTextView);
            TextView amountMinusDollarsTextView = view.FindViewById<TextView>(Resource.Id.amountMinusDollarsTextView);
            TextView amountCentsTextView = view.FindViewById<TextView>(Resource.Id.amountCentsTextView);
            TextView amountDecimalTextView = view.FindViewById<TextView>(Resource.Id.amountDecimalTextView);
            // Colors
            amountDollarsTextView.SetTextColor(Colors.CurrencyTextColor);
            amountMinusDollarsTextView.SetTextColor(Colors.CurrencyTextColor);
            amountCentsTextView.SetTextColor(Colors.CurrencyTextColor);
            amountDecimalTextView.SetTextColor(Colors.CurrencyTextColor);

            decimal amount = authItem.Amount;
		    // Invariant culture fixes the separators as "," and ".", which the fixed-length split
		    // below relies on.
		    string amountString = "";
		    // The sign is shown by a separate minus view, so the text always holds the absolute
		    // value. For example, -12.3 gives "12.30" with the minus view visible.
		    if (amount < 0)
		    {
		      	amountString = (amount * -1).ToString("N2", CultureInfo.InvariantCulture);
		      	amountMinusDollarsTextView.Visibility = ViewStates.Visible;
		    }
		    else 
		    {
		      	amountString = amount.ToString("N2", CultureInfo.InvariantCulture);
		      	amountMinusDollarsTextView.Visibility = ViewStates.Gone;
		    }
                
            // The amount has two decimals. For 1234.5: "1,234.50" gives dollars "1,234", cents
            // "50".
            amountDollarsTextView.Text = amountString.Substring(0, amountString.Length - 3);
			amountCentsTextView.Text = amountString.Substring(amountString.Length - 2, 2);

            return view;
        }

        public override int Count
        {
            get { return items.Count(); }
        }

        public AuthorizeItem GetRow(int position)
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
