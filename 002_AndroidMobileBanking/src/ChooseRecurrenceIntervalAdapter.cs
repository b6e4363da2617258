/*
 * List adapter that draws one row per interval name and puts a checkmark only on the row equal to
 * selectedInterval. The fragment changes selectedInterval and calls NotifyDataSetChanged to move
 * the mark.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Object = Java.Lang.Object;

namespace AndroidMobileBanking
{
    public class ChooseRecurrenceIntervalAdapter : BaseAdapter
    {
        private Activity context;

        List<string> items { get; set; }

        /// <summary>
        /// GetView compares this by exact string equality. A null value leaves every row unchecked.
        /// </summary>
        public string selectedInterval { get; set; }

        public ChooseRecurrenceIntervalAdapter(Activity context, List<string> intervals, string selectedInterv)
        {
            this.context = context;
            items = intervals;
            selectedInterval = selectedInterv;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A fresh cell is inflated on every call, and convertView is not reused.
            RelativeLayout parentLayout = (RelativeLayout)context.LayoutInflater.Inflate(Resource.Layout.ChooseRecurrenceIntervalCell, parent, false);
            parentLayout.SetBackgroundColor(Colors.CellBackgroundColor);

            string interval = items.ElementAt(position);

            TextView intervalTextView = parentLayout.FindViewById<TextView>(Resource.Id.intervalTextView);
            intervalTextView.SetTextColor(Colors.AccountCellTextColor);

            ImageView checkmark = parentLayout.FindViewById<ImageView>(Resource.Id.checkImage);
            // In dark mode the checkmark image is swapped. Otherwise the layout's own image stays.
            if(Colors.IsDarkMode)
            {
                checkmark.SetImageResource(Resource.Drawable.white_checkmark);
            }

            intervalTextView.Text = interval;

            if(selectedInterval != null)
            {
                if(interval == selectedInterval)
                {
                    checkmark.Visibility = ViewStates.Visible;
                }
                else
                {
                    checkmark.Visibility = ViewStates.Gone;
                }
            }
            else
            {
                checkmark.Visibility = ViewStates.Gone;
            }

            return parentLayout;
        }

        public override int Count
        {
            get {  return items.Count(); }
        }

        /// <summary>
        /// Callers read rows through GetRow because GetItem returns null. A position outside the
        /// list makes ElementAt throw.
        /// </summary>
        public string GetRow(int position)
        {
            return items.ElementAt(position);
        }

        public override Object GetItem(int position)
        {
            return null;
        }

        /// <summary>
        /// The row id is simply its position in the list.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }
    }
}
