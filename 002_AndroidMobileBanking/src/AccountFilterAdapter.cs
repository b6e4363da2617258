/*
 * Supplies a RecyclerView with rows of AvailHstCycleItem. Each row shows the item's Title, and a
 * marker image appears only on the row whose Key matches selectedCycle. Each view holder remembers
 * the item it was last bound to. The click handler is attached once, when the holder is created,
 * and passes that current item to the callback given to the constructor, even after the holder is
 * recycled for another position.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using DataAccess;

namespace AndroidMobileBanking
{
    public class AccountFilterAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Called with the tapped row's item. The adapter never changes selectedCycle itself, so
        /// the marker moves only if selectedCycle is reassigned and the rows are bound again.
        /// </summary>
        private Action<AvailHstCycleItem> RowClicked;

        List<AvailHstCycleItem> cycles { get; set; }
        public AvailHstCycleItem selectedCycle { get; set; }

        public override int ItemCount => cycles.Count;

        public AccountFilterAdapter(List<AvailHstCycleItem> cycls, Action<AvailHstCycleItem> onItemSelected, AvailHstCycleItem selected)
        {
            cycles = cycls;
            selectedCycle = selected;
            RowClicked = onItemSelected;
        }

        public class AccountFilterViewHolder : RecyclerView.ViewHolder
        {
            public View View { get; set; }
            /// <summary>
            /// Set on every bind. The click handler reads it at click time instead of capturing a
            /// position.
            /// </summary>
            public AvailHstCycleItem Cycle { get; set; }
            public TextView accountFilterCellTitle { get; set; }
            public ImageView accountFilterImageView { get; set; }

            public AccountFilterViewHolder(View itemView) : base(itemView)
            {
                View = itemView;
                View.SetBackgroundColor(Colors.CellBackgroundColor);
                accountFilterCellTitle = View.FindViewById<TextView>(Resource.Id.accountFilterCellTitle);
                accountFilterImageView = View.FindViewById<ImageView>(Resource.Id.accountViewImageView);
                accountFilterCellTitle.SetTextColor(Colors.AccountCellTextColor);
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.AccountFilterCell, parent, false);
            AccountFilterViewHolder holder = new AccountFilterViewHolder(itemView);
            // Subscribed once per holder, not once per bind, so recycled holders never collect
            // extra handlers. The reported item comes from holder.Cycle, which OnBindViewHolder
            // keeps current.
            holder.ItemView.Click += delegate
            {
                RowClicked(holder.Cycle);
            };
            return holder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            AccountFilterViewHolder vh = (AccountFilterViewHolder)holder;
            AvailHstCycleItem cycle = cycles[position];
            vh.Cycle = cycle;
            vh.accountFilterCellTitle.Text = cycle.Title;

            // Matching is by Key, not by reference, so a selected item from another list instance
            // still matches. Invisible, unlike Gone, keeps the image's space, so every title
            // starts at the same place.
            if (selectedCycle != null && selectedCycle.Key == cycle.Key)
            {
                vh.accountFilterImageView.Visibility = ViewStates.Visible;
            }
            else
            {
                vh.accountFilterImageView.Visibility = ViewStates.Invisible;
            }
        }
    }
}
