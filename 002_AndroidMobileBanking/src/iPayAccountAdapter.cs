/*
 * Supplies the rows of an account list. Each row shows an account's name and number, with a
 * checkmark shown only where the account equals the one given at construction. Callers fetch a
 * row's account through GetRow, because GetItem returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using Android.Views;
using DataAccess.wrBillPayService;

namespace AndroidMobileBanking
{
	public class iPayAccountAdapter : BaseAdapter
	{
		Activity context;
		List<Account> accounts;
		private Account selectedAccount { get; set; }

		public iPayAccountAdapter(Activity context, List<Account> accts, Account selected)
		{
			this.context = context;
			this.accounts = accts;
			selectedAccount = selected;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			// A new row is inflated on every call and convertView is not used, so each returned
			// row is freshly built.
			var view = (RelativeLayout)context.LayoutInflater.Inflate(Resource.Layout.iPayAccountRowLayout, parent, false);
			var account = accounts.ElementAt(position);
			var text = view.FindViewById<TextView>(Resource.Id.TextView);
			text.Text = $"{account.Name} {account.Number}";
			text.SetTextColor(Colors.AccountCellTextColor);
			var checkmark = view.FindViewById<ImageView>(Resource.Id.BillNumberCheckImageView);
			// Uses Account's == operator, which is reference identity unless Account overloads it.
			if (selectedAccount == account)
			{
				checkmark.Visibility = ViewStates.Visible;
			}
			else
			{
				checkmark.Visibility = ViewStates.Invisible;
			}
            // The checkmark image is swapped only in dark mode; otherwise the drawable set in the
            // layout stays.
            if (Colors.IsDarkMode)
            {
                checkmark.SetImageResource(Resource.Drawable.checkmark_white);
            }
			return view;
		}

		public override int Count
		{
			get { return accounts.Count(); }
		}

		public Account GetRow(int position)
		{
			return accounts.ElementAt(position);
		}

		public override Java.Lang.Object GetItem(int position)
		{
			return null;
		}

		public override long GetItemId(int position)
		{
			// The row id is simply the position, e.g. the third row has id 2.
			return position;
		}
	}
}
