/*
 * Supplies the rows of an Android list of payees, showing each payee's name and account and
 * marking the payee given at construction with a check image. The list view reads Count to size
 * the list and calls GetView for each position. GetRow lets callers map a clicked position back to
 * its Payee.
 */
using DataAccess.wrBillPayService;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using Java.Lang;
using System.Collections.Generic;
using System.Linq;

namespace AndroidMobileBanking
{
	public class iPayPayeeAdapter : BaseAdapter
	{
		Activity context;
		List<Payee> accounts;
		Payee selectedAccount { get; set; }

		public iPayPayeeAdapter (Activity context, List<Payee> accts, Payee selected) : base ()
		{
			this.context = context;
			accounts = accts;
			selectedAccount = selected;
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			var item = context.LayoutInflater.Inflate(Resource.Layout.payeelistitem, parent, false) as RelativeLayout;
			var thisRow = accounts.ElementAt(position);

            var Tile = item.FindViewById<TextView>(Resource.Id.payeenametextview);
			Tile.Text = thisRow.Name + " " + thisRow.Account;
			Tile.SetTextColor (Colors.AccountCellTextColor);

            var CheckMark = item.FindViewById<ImageView>(Resource.Id.checkImageView);
            // Only the row whose Payee equals selectedAccount under == shows the check. Other rows
            // hide it with Invisible rather than Gone, so they keep its layout space.
            if(selectedAccount == thisRow) {
				CheckMark.Visibility = ViewStates.Visible;
			} else {
				CheckMark.Visibility = ViewStates.Invisible;
			}
			// In dark mode the check image is swapped for a black variant. Otherwise the image set
			// in the layout stays.
			if (Colors.IsDarkMode) {
				CheckMark.SetImageResource (Resource.Drawable.blackcheckmark);
			}

			return item;
        }

		public override int Count {
			get {
				return accounts.Count();
			}
		}

		public Payee GetRow (int position)
		{
			return accounts.ElementAt (position);
		}

		#region implementation

		public override Java.Lang.Object GetItem (int position)
		{
			return null;
		}

		/// <summary>
		/// The id is the position itself, so row 3 has id 3.
		/// </summary>
		public override long GetItemId (int position)
		{
			return position;
		}

		#endregion
	}
}
