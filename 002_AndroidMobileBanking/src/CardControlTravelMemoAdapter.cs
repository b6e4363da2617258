/*
 * Turns a list of TravelMemo into list rows, each showing the trip name, its status and the start
 * and end dates. Each date is split into separate month, day and year text. GetView builds every
 * row new from the cardcontrolcardalertrow layout. GetItem returns null, so code that needs the
 * memo behind a row calls GetRow instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Views;
using Android.Widget;
using Android.Provider;
using Android.Content;
using Android.Runtime;
using Android.Graphics;
using Plugin.Media.Abstractions;
using DeviceBanking.DTO;

namespace AndroidMobileBanking
{
    public class CardControlTravelMemoAdapter : BaseAdapter
    {
        Activity context;
        private List<TravelMemo> items { get; set; }

        /// <summary>
        /// Keeps the list reference it is given, not a copy, so changes to that list show up once
        /// the adapter is notified.
        /// </summary>
        public CardControlTravelMemoAdapter(Activity context, List<TravelMemo> cards)
        {
            this.context = context;
            items = cards;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Inflated new on every call; convertView is not reused.
            var view = (RelativeLayout)context.LayoutInflater.Inflate(Resource.Layout.cardcontrolcardalertrow, parent, false);
            var model = items.ElementAt(position);

            var monthTextView = view.FindViewById<TextView>(Resource.Id.monthTextView);
            var dayTextView = view.FindViewById<TextView>(Resource.Id.dayTextView);
            var yearTextView = view.FindViewById<TextView>(Resource.Id.yearTextView);
            var nickTextView = view.FindViewById<TextView>(Resource.Id.nickTextView);
            var descTextView = view.FindViewById<TextView>(Resource.Id.descTextView);
            var monthTextView2 = view.FindViewById<TextView>(Resource.Id.monthTextView2);
            var dayTextView2 = view.FindViewById<TextView>(Resource.Id.dayTextView2);
            var yearTextView2 = view.FindViewById<TextView>(Resource.Id.yearTextView2);

            monthTextView.SetTextColor(Colors.CurrencyTextColor);
            dayTextView.SetTextColor(Colors.CurrencyTextColor);
            yearTextView.SetTextColor(Colors.CurrencyTextColor);
            nickTextView.SetTextColor(Colors.AccountCellTextColor);
            descTextView.SetTextColor(Colors.AccountCellSecondaryTextColor);
            monthTextView2.SetTextColor(Colors.CurrencyTextColor);
            dayTextView2.SetTextColor(Colors.CurrencyTextColor);
            yearTextView2.SetTextColor(Colors.CurrencyTextColor);
            
            nickTextView.Text = model.TripName;
            // The status is shown with a "Status: " prefix; a null status leaves just the prefix.
            descTextView.Text = "Status: " + model.Status;

            // The month is cut to its first three letters, so with English names September shows
            // as "Sep". A month name shorter than three letters is shown whole.
            var startMonth = model.StartDate.ToString("MMMMM");
            monthTextView.Text = startMonth.Substring(0, Math.Min(3, startMonth.Length));
            // Days below ten are padded with a leading zero, so a start on the 7th shows "07".
            dayTextView.Text = model.StartDate.Day.ToString();
            if (dayTextView.Text.Length == 1)
            {
                dayTextView.Text = "0" + dayTextView.Text;
            }
            yearTextView.Text = model.StartDate.ToString("yyyy");

            // The end date uses the same three-letter month cut, the same day padding and the same
            // four-digit year as the start date.
            var endMonth = model.EndDate.ToString("MMMM");
            monthTextView2.Text = endMonth.Substring(0, Math.Min(3, endMonth.Length));
            dayTextView2.Text = model.EndDate.Day.ToString();
            if (dayTextView2.Text.Length == 1)
            {
                dayTextView2.Text = "0" + dayTextView2.Text;
            }
            yearTextView2.Text = model.EndDate.ToString("yyyy");


            return view;
        }

        public override int Count
        {
            get { return items.Count(); }
        }

        /// <summary>
        /// Returns the memo at a position; an index outside the list throws.
        /// </summary>
        public TravelMemo GetRow(int position)
        {
            return items.ElementAt(position);
        }

        /// <summary>
        /// Returns null because TravelMemo is not a Java object, so callers read rows through
        /// GetRow.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        /// <summary>
        /// The row id is simply the position, so ids change when the list is reordered.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }
    }
}
