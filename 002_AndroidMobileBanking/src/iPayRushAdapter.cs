/*
 * Adapts a list of rush options for a list view and shows a checkmark on the row whose option
 * equals the one chosen at construction. Each row shows the option's text. Callers get the option
 * for a tapped row through GetRow, because GetItem returns null.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using DataAccess.wrBillPayService;
using System.Collections.Generic;
using System.Linq;

namespace AndroidMobileBanking
{
    public class iPayRushAdapter : BaseAdapter
    {
        private Activity context;
        private List<RushOptions> rushOptions;
        /// <summary>
        /// Set only in the constructor, so moving the checkmark needs a new adapter built with
        /// another selection.
        /// </summary>
        private RushOptions selectedRushOption { get; set; }
        public iPayRushAdapter(Activity context, List<RushOptions> rshOpts, RushOptions selected)
        {
            this.context = context;
            rushOptions = rshOpts;
            selectedRushOption = selected;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A new row is inflated on every call and convertView is ignored, so no row state
            // carries over between positions.
            var view = (RelativeLayout)context.LayoutInflater.Inflate(Resource.Layout.iPayRushCellLayout, parent, false);

            var rushOption = rushOptions.ElementAt(position);

            var nameTextView = view.FindViewById<TextView>(Resource.Id.ipaysetuprushselectcelltextview);
            nameTextView.Text = rushOption.ToString();
            nameTextView.SetTextColor(Colors.AccountCellTextColor);

            var checkmarkImageView = view.FindViewById<ImageView>(Resource.Id.ipaysetuprushselectcellimageview);
            if (selectedRushOption == rushOption)
            {
                checkmarkImageView.Visibility = ViewStates.Visible;
            }
            else
            {
                checkmarkImageView.Visibility = ViewStates.Invisible;
            }
            // Dark mode swaps only the checkmark image; the visibility set above is kept either
            // way.
            if(Colors.IsDarkMode)
            {
                checkmarkImageView.SetImageResource(Resource.Drawable.checkmark_dark);
            }
            return view;
        }
        public override int Count
        {
            get { return rushOptions.Count(); }
        }
        public RushOptions GetRow(int position)
        {
            return rushOptions.ElementAt(position);
        }
        /// <summary>
        /// Returns null for every position; use GetRow to get the option.
        /// </summary>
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
