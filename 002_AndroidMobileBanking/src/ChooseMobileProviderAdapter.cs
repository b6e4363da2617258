/*
 * Builds one list row per mobile provider from the list given to the constructor. Each row shows
 * the provider's name and a checkmark, and only the row matching the selected provider shows the
 * checkmark. Because GetItem returns null, callers read a row's provider through GetRow instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;
using DeviceBanking.DTO;

/*
 * Description: Handles loading list of MobileProviders for the ChooseMobileProviderFragment.axml layout.
 */
namespace AndroidMobileBanking
{
    public class ChooseMobileProviderAdapter : BaseAdapter
    {
        #region Properties
        private Android.App.Activity context;
        private List<MobileProvider> items { get; set; }
        // Pertinent information.
        private MobileProvider selectedMobileProvider { get; set; }

        #endregion
        // Constructor - pass in information
        public ChooseMobileProviderAdapter(Android.App.Activity context, 
                              List<MobileProvider> providers, MobileProvider selectedProvider)
        {
            this.context = context;
            this.items = providers;
            this.selectedMobileProvider = selectedProvider;
        }

        // Set default values for design and click listener. Populate row with data.
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // convertView is ignored, so every call inflates a new row and rows are never
            // recycled.
            RelativeLayout row = (RelativeLayout)context.LayoutInflater.Inflate(Resource.Layout.ChooseMobileProviderCell, parent, false);
            row.SetBackgroundColor(Colors.CellBackgroundColor);

            MobileProvider provider = items.ElementAt(position);

            var nameTextView = row.FindViewById<TextView>(Resource.Id.nameTextView);
            nameTextView.SetTextColor(Colors.AccountCellTextColor);

            var checkmark = row.FindViewById<ImageView>(Resource.Id.checkmark);

            nameTextView.Text = provider.Name;

            // Outside dark mode, the checkmark keeps whatever image the cell layout defines.
            if (Colors.IsDarkMode)
            {
                checkmark.SetImageResource(Resource.Drawable.CheckMarkIconDark);
            }

            // This compares with ==, so unless MobileProvider overloads it, only the exact
            // selected instance is checked. An equal copy, or a null selection, leaves every row
            // unchecked.
            if (items[position] == this.selectedMobileProvider)
            {
                checkmark.Visibility = ViewStates.Visible;
            }
            else
            {
                checkmark.Visibility = ViewStates.Gone;
            }

            return row;
        }

        public override int Count
        {
            get { return items.Count(); }
        }

        // Return the MobileProvider for the passed in position.
        public MobileProvider GetRow(int position)
        {
            return items.ElementAt(position);
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // Providers come from GetRow; this returns no Java object.
            return null;
        }

        public override long GetItemId(int position)
        {
            // The id is just the position, so ids shift if the list changes.
            return position;
        }
    }
}
