/*
 * Binds a list of notices to RecyclerView rows that show each notice's date and title. Tapping a
 * row reports that row's notice through the callback given to the constructor, with null in place
 * of the statement argument.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using DeviceBanking.DTO;

namespace AndroidMobileBanking
{
	class AccountNoticesAdapter : RecyclerView.Adapter
	{
		List<Notice> items { get; set; }
		private Action<Statement, Notice> RowClicked;

		public AccountNoticesAdapter(List<Notice> notices, Action<Statement, Notice> onItemSelected)
		{
			items = notices;
			RowClicked = onItemSelected;
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.NoticesRow, parent, false);
			var holder = new AccountNoticeViewHolder(itemView);
			// The handler is attached once for each holder and reads holder.notice when clicked,
			// so a recycled holder reports the notice it is bound to at that moment.
			holder.ItemView.Click += (sender, e) =>
			{
				RowClicked(null, holder.notice);
			};
			return holder;
		}

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			var myHolder = holder as AccountNoticeViewHolder;
			// position comes from the RecyclerView and falls within 0 to ItemCount - 1, the size
			// of the list.
			var item = items[position];
			myHolder.notice = item;
			myHolder.dateTextView.Text = item.Date.ToShortDateString();
			myHolder.titleTextView.Text = item.Title;
		}

		public override int ItemCount
		{
			get { return items.Count; }
		}

		public class AccountNoticeViewHolder : RecyclerView.ViewHolder
		{
			public View View { get; set; }
			public Notice notice { get; set; }
			public TextView dateTextView { get; set; }
			public TextView titleTextView { get; set; }

			public AccountNoticeViewHolder(View itemView)
				: base(itemView)
			{
				View = itemView;
				dateTextView = View.FindViewById<TextView>(Resource.Id.notice_date_textview);
				titleTextView = View.FindViewById<TextView>(Resource.Id.notice_title_textview);
				dateTextView.SetTextColor(Colors.AccountCellTextColor);
				titleTextView.SetTextColor(Colors.AccountCellTextColor);
			}
		}


	}
}
