/*
 * Renders the fixed set of transaction types as rows and marks the currently chosen one with a
 * check. The chosen type is captured at construction, so moving the check needs a new adapter.
 * GetRow returns the type at a position for the owning fragment's tap handler.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using System.Linq;
using DeviceBanking.DTO;

namespace AndroidMobileBanking
{
    public class ChooseTransactionTypeAdapter : BaseAdapter
    {
        Activity context;
        List<TransactionTypes> items { get; set; }
        TransactionTypes selectedTransactionType { get; set; }

        public ChooseTransactionTypeAdapter(Activity context, List<TransactionTypes> types, TransactionTypes selectedType)
        {
            this.context = context;
            this.items = types;
            selectedTransactionType = selectedType;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            RelativeLayout view = (RelativeLayout)context.LayoutInflater.Inflate(Resource.Layout.ChooseTransactionTypeCell, parent, false);
            view.SetBackgroundColor(Colors.CellBackgroundColor);

            TransactionTypes transType = items.ElementAt(position);
            TextView typeTextView = view.FindViewById<TextView>(Resource.Id.typeTextView);
            typeTextView.SetTextColor(Colors.AccountCellTextColor);
            ImageView ImageView = view.FindViewById<ImageView>(Resource.Id.checkMark);
            // The row text is the enum member name, for example "Debit".
            typeTextView.Text = transType.ToString();
            // Dark mode swaps in a check image meant for dark backgrounds; whether the check is
            // visible is decided below in either mode.
            if (Colors.IsDarkMode)
            {
                ImageView.SetImageResource(Resource.Drawable.check_mark_dark_mode);
            }

            // Only the row equal to the selected type shows its check; if the selected type is not
            // in the list, no row shows one.
            if (items[position] == selectedTransactionType)
            {
                ImageView.Visibility = ViewStates.Visible;
            }
            else
            {
                ImageView.Visibility = ViewStates.Gone;
            }

            return view;
        }

        public override int Count
        {
            get { return items.Count(); }
        }

        public TransactionTypes GetRow(int position)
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
