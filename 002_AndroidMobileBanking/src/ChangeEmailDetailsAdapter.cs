/*
 * Lists the uses of one email address, one string per row. Like ChangeEmailAdapter, it inflates a
 * new cell on every GetView call, GetRow returns the string at a position, GetItem returns null
 * and item ids equal positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;

using DeviceBanking.DTO;

namespace AndroidMobileBanking
{
	public class ChangeEmailDetailsAdapter : BaseAdapter
	{
		Activity context;
		List<string> uses { get; set; }

		public ChangeEmailDetailsAdapter(Activity context, List<string> theUses) : base()
		{
			this.context = context;
			this.uses = theUses;
		}
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			View view = context.LayoutInflater.Inflate(Resource.Layout.ChangeEmailDetailCell, parent, false);
			View row = view;

			string use = uses.ElementAt(position);

			// The use text goes into the cell's view with id textViewCode.
			TextView useTextView = row.FindViewById<TextView>(Resource.Id.textViewCode);
			useTextView.Text = use;
			useTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);

			return row;
		}
		public override int Count
		{
			get { return uses.Count(); }
		}

		public string GetRow(int position)
		{
			return uses.ElementAt(position);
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
