/*
 * Lists subject strings and puts a checkmark on each row equal to the selected subject, which is
 * fixed at construction. Taps are handled by the owning fragment, which reads the tapped subject
 * through GetRow. GetItem returns null and each item id is the position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;
using DeviceBanking.DTO;

namespace AndroidMobileBanking
{
	public class MessagesChooseSubjectAdapter : BaseAdapter
	{
		private Android.App.Activity context;

		private List<string> items { get; set; }

		private string selectedSubject { get; set; }

		/// <summary>
		/// The selectedContact argument is stored as selectedSubject and is the subject compared
		/// against each row.
		/// </summary>
		public MessagesChooseSubjectAdapter (Android.App.Activity context, List<string> sbjcts, string selectedContact) : base()
		{
			this.context = context;
			this.items = sbjcts;
			this.selectedSubject = selectedContact;
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			// A new row is inflated for every position; convertView is not reused.
			var view = (RelativeLayout)context.LayoutInflater.Inflate (Resource.Layout.accounts_list_row, parent, false);
			view.SetBackgroundColor(Colors.CellBackgroundColor);
			string transactionType = items.ElementAt (position);
			TextView transactionTypeText = (TextView)view.FindViewById<TextView> (Resource.Id.title);
			transactionTypeText.SetTextColor(Colors.AccountCellTextColor);
			ImageView checkmark = (ImageView)view.FindViewById<ImageView> (Resource.Id.checkmark);
			transactionTypeText.Text = transactionType;
			if (Colors.IsDarkMode) {
				checkmark.SetImageResource (Resource.Drawable.checkwhite);
			}
			// String equality is by value and case-sensitive, so "Loans" does not match "loans". A
			// null selection checks no row unless an entry is null, and duplicates are all
			// checked.
			if (items [position] == selectedSubject) {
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

		public string GetRow(int position)
		{
			return (string)items.ElementAt (position);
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
