/*
 * Supplies an Android list with one row per DateTime, each shown as a long date with a check mark
 * visible only on the date given at construction. Rows are looked up by position in the list.
 * GetItem returns no Java object, so callers read a row's date back through GetRow.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace AndroidMobileBanking
{
	// ========================================================
    public class iPayDateAdapter : BaseAdapter
	{
		private Activity context;

		private List<DateTime> dates;
		/// <summary>
		/// Set once in the constructor and compared with each row's date by ticks, so a date with a
		/// different time of day gets no check mark.
		/// </summary>
		private DateTime selectedDate { get; set; }

		// ========================================================
		public iPayDateAdapter(Activity context, List<DateTime> dts, DateTime selected) : base()
		{
			this.context = context;
			this.dates = dts;
			this.selectedDate = selected;
		}

		// ========================================================
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			// A new row is inflated on every call and convertView is not reused.
			RelativeLayout v = (RelativeLayout)context.LayoutInflater.Inflate(Resource.Layout.ipaydateadapter_item, parent, false);

			// A position outside the list makes ElementAt throw ArgumentOutOfRangeException.
			DateTime date = dates.ElementAt(position);

			TextView tv = v.FindViewById<TextView>(Resource.Id.title);
			// "D" is the current culture's long date pattern.
			tv.Text = date.ToString("D");
			tv.SetTextColor(Colors.AccountCellTextColor);

			ImageView im = v.FindViewById<ImageView>(Resource.Id.checkImage);

			if (this.selectedDate == date)
			{
				im.Visibility = Android.Views.ViewStates.Visible;
			}
			else
			{
				// Invisible rather than Gone keeps the image's space, so titles line up whether or
				// not a row is checked.
				im.Visibility = Android.Views.ViewStates.Invisible;
			}

			if (Colors.IsDarkMode)
			{
				// In light mode the layout's own check drawable stays.
				im.SetImageResource(Resource.Drawable.btnCheckBlueRoundX);
			}

			return v;
		}

		// ========================================================
		public override int Count
		{
			get { return this.dates.Count(); }
		}

		// ========================================================
		public DateTime GetRow(int position)
		{
			return this.dates.ElementAt(position);
		}

        // ========================================================
        public override Java.Lang.Object GetItem(int position)
		{
			return null;
		}

		// ========================================================
		public override long GetItemId(int position)
		{
			return position;
		}
	}
}
