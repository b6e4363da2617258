/*
 * Lists contacts as id-name pairs and puts a checkmark on each row whose id equals the selected
 * contact's id. The selection is fixed at construction, so tapping a row does not move the
 * checkmark; the owning fragment handles the tap. GetRow returns a pair by position, while GetItem
 * returns null and each item id is the position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;
using DeviceBanking.DTO;

namespace AndroidMobileBanking
{
	public class MessagesChooseContactAdapter : BaseAdapter
	{
		private Android.App.Activity context;

		private List<KeyValuePair<long, string>> items { get; set; }

		/// <summary>
		/// Holds the selectedContact argument; GetView compares only its Key.
		/// </summary>
		private KeyValuePair<long, string> selectedTransactionType { get; set; }

		public MessagesChooseContactAdapter (Android.App.Activity context, List<KeyValuePair<long, string>> cntcs, KeyValuePair<long, string> selectedContact) : base()
		{
			this.context = context;
			this.items = cntcs;
			this.selectedTransactionType = selectedContact;
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			// A new row is inflated on every call, so convertView is never reused.
			var view = (RelativeLayout)context.LayoutInflater.Inflate (Resource.Layout.accounts_list_row, parent, false);
			view.SetBackgroundColor(Colors.CellBackgroundColor);
			KeyValuePair<long, string> transactionType = items.ElementAt (position);
			TextView transactionTypeText = (TextView)view.FindViewById<TextView> (Resource.Id.title);
			transactionTypeText.SetTextColor(Colors.AccountCellTextColor);
			ImageView checkmark = (ImageView)view.FindViewById<ImageView> (Resource.Id.checkmark);
			// Only the name (Value) is displayed; the id is used only for the checkmark match
			// below.
			transactionTypeText.Text = transactionType.Value;
			if (Colors.IsDarkMode) {
				checkmark.SetImageResource (Resource.Drawable.checkwhite);
			}
			// The match uses Key alone. A default selection has Key 0, so it checks any contact
			// whose id is 0, and duplicate ids all get checkmarks.
			if (items [position].Key == selectedTransactionType.Key) {
				checkmark.Visibility = ViewStates.Visible;
			} else {
				checkmark.Visibility = ViewStates.Gone;
			}
			return view;
		}

		public override int Count {
			get {
				return items.Count ();
			}
		}

		public KeyValuePair<long, string> GetRow(int position)
		{
			return (KeyValuePair<long, string>)items.ElementAt (position);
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
