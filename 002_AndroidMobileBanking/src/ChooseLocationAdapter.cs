/*
 * Supplies a RecyclerView with travel destinations the user can toggle on and off, marking each
 * selected one. The selection list is passed in and changed in place, so the caller's own list
 * reflects every toggle. Tapping a row adds or removes its destination. At most 15 can be selected
 * at once; a tap beyond that shows a toast and changes nothing.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using DeviceBanking.DTO;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AndroidMobileBanking
{
    public class ChooseLocationAdapter : RecyclerView.Adapter
    {
        private List<TravelMemoDestination> items { get; set; }
        /// <summary>
        /// This is the same list object the caller passed in. Membership is tested with Contains,
        /// which relies on the element type's Equals.
        /// </summary>
        public List<TravelMemoDestination> selectedDests { get; set; }
        private bool showAvailableBalance { get; set; }
        private Android.App.Activity context;
        public override int ItemCount => items.Count;

        public ChooseLocationAdapter(Android.App.Activity context, List<TravelMemoDestination> dests, List<TravelMemoDestination> selectedDest)
        {
            this.context = context;
            items = dests;
            selectedDests = selectedDest;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.locationchoicecell, parent, false);
            return new LocationViewHolder(itemView);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var vh = holder as LocationViewHolder;
            vh.View.SetBackgroundColor(Colors.CellBackgroundColor);
            var item = items[position].Name;
            vh.LocationTextView.Text = item;
            vh.LocationTextView.SetTextColor(Colors.AccountCellTextColor);
            // Visibility is set on every bind because recycled rows keep the marker state they
            // last showed.
            bool isLocationSelected = selectedDests.Contains(items[position]);
            vh.CheckedImageView.Visibility = isLocationSelected ? ViewStates.Visible : ViewStates.Gone;
            if (Colors.IsDarkMode)
            {
                vh.CheckedImageView.SetImageResource(Resource.Drawable.chevron_right);
            }

            // Row views are reused, so the handler is attached only the first time a view is
            // bound. Later binds skip this step, so handlers do not stack up.
            if (!holder.ItemView.HasOnClickListeners)
            {
                holder.ItemView.Click += (object sender, EventArgs e) =>
                {
                    // The handler outlives the bind that attached it, so it reads the row's
                    // current position through AbsoluteAdapterPosition instead of a captured one.
                    isLocationSelected = selectedDests.Contains(items[holder.AbsoluteAdapterPosition]);
                    if (isLocationSelected)
                    {
                        selectedDests.Remove(items[holder.AbsoluteAdapterPosition]);
                    }
                    else
                    {
                        // With 14 selected, a tap adds a 15th. With 15 selected, the tap only
                        // shows the toast.
                        if (selectedDests.Count < 15)
                        {
                            selectedDests.Add(items[holder.AbsoluteAdapterPosition]);
                        }
                        else
                        {
                            Toast.MakeText(context, "You can only select 15 locations", ToastLength.Long).Show();
                        }
                    }
                    // Re-reading membership after the change sets the marker from the list's
                    // actual state, so a refused add leaves the marker hidden.
                    isLocationSelected = selectedDests.Contains(items[holder.AbsoluteAdapterPosition]);
                    vh.CheckedImageView.Visibility = isLocationSelected ? ViewStates.Visible : ViewStates.Gone;
                };
            }

        }
    }

    public class LocationViewHolder : RecyclerView.ViewHolder
    {
        public View View { get; set; }
        public TextView LocationTextView { get; set; }
        public ImageView CheckedImageView { get; set; }

        public LocationViewHolder(View itemView) : base(itemView)
        {
            View = itemView;
            LocationTextView = itemView.FindViewById<TextView>(Resource.Id.tv_locationchoicecell_location);
            CheckedImageView = itemView.FindViewById<ImageView>(Resource.Id.iv_locationchoicecell_selected);
        }
    }
}
