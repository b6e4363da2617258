/*
 * Shows one text row per string and a checkmark only on the row whose position equals the index
 * given to the constructor. Callers read a row's text back with GetRow because GetItem returns
 * null.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using DataAccess;

namespace AndroidMobileBanking
{
    public class ChooseLoanOptionAdapter : BaseAdapter
    {
        Activity context;
        List<string> items { get; set; }
        int seletedOption { get; set; }

        public ChooseLoanOptionAdapter(Activity context, List<string> opts, int selectedOpt)
        {
            this.context = context;
            items = opts;
            seletedOption = selectedOpt;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A fresh cell is inflated on every call and convertView is not reused.
            var view = (RelativeLayout)context.LayoutInflater.Inflate(Resource.Layout.Transfer_ChooseFromListCell, parent, false);
            view.SetBackgroundColor(Colors.CellBackgroundColor);

            string itemString = items.ElementAt(position);

            TextView nameTextView = view.FindViewById<TextView>(Resource.Id.cell_name_textView);
            nameTextView.SetTextColor(Colors.AccountCellTextColor);

            ImageView checkmarkImageView = view.FindViewById<ImageView>(Resource.Id.checkmarkImageView);
            // The dark checkmark drawable is used in dark mode. On unselected rows the checkmark
            // is Gone, so it takes no space.
            if (Colors.IsDarkMode == true)
                checkmarkImageView.SetImageResource(Resource.Drawable.checkmark_dark);

            nameTextView.Text = itemString;

            if (position == seletedOption)
            {
                checkmarkImageView.Visibility = ViewStates.Visible;
            }
            else
            {
                checkmarkImageView.Visibility = ViewStates.Gone;
            }

            return view;
        }

        public override int Count
        {
            get { return items.Count(); }
        }

        /// <summary>
        /// Returns the string at a position and is how callers get the text of a row.
        /// </summary>
        public string GetRow(int position)
        {
            return items.ElementAt(position);
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            // The id is the position itself, so the third row has id 2.
            return position;
        }
    }
}
