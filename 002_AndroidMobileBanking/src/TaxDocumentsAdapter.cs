/*
 * Binds document list items to RecyclerView rows that show the name and masked account number and
 * report taps through the callback given at construction. The click handler is attached once per
 * holder in OnCreateViewHolder. It reads the holder's current DocumentListItem, which
 * OnBindViewHolder replaces on every bind, so a recycled row reports the item it now shows.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using AndroidX.RecyclerView.Widget;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

using dl = DeviceBanking.DTO;

namespace AndroidMobileBanking
{
    public class TaxDocumentsAdapter : RecyclerView.Adapter
    {
        List<dl.DocumentListItem> items { get; set; }
        /// <summary>
        /// Called with the tapped row's item, so the callback passed to the constructor must not be
        /// null.
        /// </summary>
        private Action<dl.DocumentListItem> RowClicked;

        public override int ItemCount => items.Count();

        public TaxDocumentsAdapter(List<dl.DocumentListItem> documents, Action<dl.DocumentListItem> onItemSelected)
        {
            items = documents;
            RowClicked = onItemSelected;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View contactView = LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.documents_default_item, parent, false);

            var holder = new TaxDocumentViewHolder(contactView);
            // Reads holder.DocumentListItem when the tap happens rather than when the handler is
            // attached, so the handler stays correct across rebinds.
            holder.ItemView.Click += (sender, e) => 
            {
                RowClicked(holder.DocumentListItem);
            };

            return holder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            TaxDocumentViewHolder viewHolder = (TaxDocumentViewHolder)holder;

            var doc = items[position];
            viewHolder.DocumentListItem = doc;
            // The first row hides its top separator and every other row shows it. Both branches
            // are needed because holders are recycled between positions.
            if (position == 0)
            {
                viewHolder.lineView.Visibility = ViewStates.Gone;
            }
            else
            {
                viewHolder.lineView.Visibility = ViewStates.Visible;
            }
            
            viewHolder.textView.Text = doc.Name + " " + doc.MaskedAccountNumber;
            // The white PDF icon is set only in dark mode; in light mode the icon comes from the
            // layout.
            if (Colors.IsDarkMode)
            {
                viewHolder.imageView.SetImageResource(Resource.Drawable.pdf_white_icon);
            }
        }

        /// <summary>
        /// Caches the row's views, looked up once per inflated row, together with the item
        /// currently bound to it.
        /// </summary>
        public class TaxDocumentViewHolder : RecyclerView.ViewHolder
        {
            public View View { get; set; }
            public dl.DocumentListItem DocumentListItem { get; set; }
            public View lineView { get; set; }
            public TextView textView { get; set; }
            public ImageView imageView { get; set; }
            public TaxDocumentViewHolder(View itemView) : base(itemView)
            {
                View = itemView;
                lineView = View.FindViewById<View>(Resource.Id.documents_cell_line);
                textView = View.FindViewById<TextView>(Resource.Id.documents_cell_textview);
                imageView = View.FindViewById<ImageView>(Resource.Id.documents_cell_image);
                textView.SetTextColor(Colors.AccountCellTextColor);
            }
        }
    }
}
