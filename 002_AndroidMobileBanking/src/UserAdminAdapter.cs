/*
 * Binds a list of users to rows with a name and a switch that locks or unlocks each account.
 * Flipping a switch calls LockUser or UnlockUser on a worker thread behind a progress dialog, and
 * on failure calls the refresh action so the list is reloaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using DeviceBanking.DTO;

namespace AndroidMobileBanking
{
	public class UserAdminAdapter : BaseAdapter {
		Activity context;
		private List<DeviceBankingUser> items { get; set; }
		/// <summary>
		/// Reload callback from the owning fragment; used only after a failed lock or unlock.
		/// </summary>
		private Action RefreshUsers { get; set; }

		public UserAdminAdapter(Activity context, List<DeviceBankingUser> users, Action refresh) {
			this.context = context;
			items = users;
			RefreshUsers = refresh;
		}

		/// <summary>
		/// Inflates a fresh row on each call, so each switch carries only the handler attached
		/// here.
		/// </summary>
		public override View GetView(int position, View convertView, ViewGroup parent) {
			RelativeLayout row = (RelativeLayout)context.LayoutInflater.Inflate(Resource.Layout.UserAdminAdapter, parent, false);

			var item = items.ElementAt(position);

			var lineView = row.FindViewById<View> (Resource.Id.lineView);
			// The first row hides its divider line.
			if (position == 0) {
				lineView.Visibility = ViewStates.Gone;
			} else {
				lineView.Visibility = ViewStates.Visible;
			}

			var nameTextView = row.FindViewById<TextView> (Resource.Id.nameTextView);
			nameTextView.Text = item.FullName;
			nameTextView.SetTextColor (Colors.AccountCellTextColor);

			var theSwitch = row.FindViewById<Switch> (Resource.Id.theSwitch);
			// On means unlocked; set before the handler is attached, so this assignment does not
			// trigger a lock or unlock call.
			theSwitch.Checked = !item.Locked;
			theSwitch.CheckedChange += async (a, c) => {
				if(theSwitch.Checked)
				{
					var success = false;

					((LoggedInActivity)context).ShowProgressDialog("Processing...");

					await System.Threading.Tasks.Task.Run(()=>{
						success = DataAccess.TransactionManager.UnlockUser(item.UserName);
					});

					((LoggedInActivity)context).HideProgressDialog();

					if(success)
					{
						Toast.MakeText(context, "You unlocked " + item.FullName + "!", ToastLength.Long).Show();
					}
					else
					{
						Toast.MakeText(context, "Error unlocking " + item.FullName + ", please try again.", ToastLength.Long).Show();
						// The switch already shows the attempted state, so reloading rebuilds the
						// rows from the server's user list.
						RefreshUsers();
					}
				}
				else
				{
					var success = false;

					((LoggedInActivity)context).ShowProgressDialog("Processing...");

					await System.Threading.Tasks.Task.Run(()=>{
						success = DataAccess.TransactionManager.LockUser(item.UserName);
					});

					((LoggedInActivity)context).HideProgressDialog();

					if(success)
					{
						Toast.MakeText(context, "You locked " + item.FullName + "!", ToastLength.Long).Show();
					}
					else
					{
						Toast.MakeText(context, "Error locking " + item.FullName + ", please try again.", ToastLength.Long).Show();
						RefreshUsers();
					}
				}
			};

			return row;
		}

		public override int Count
		{
			get { return items.Count(); }
		}

		public DeviceBankingUser GetRow(int position) {
			return items.ElementAt(position);
		}

		/// <summary>
		/// Returns null for every position; GetRow gives the user at a position.
		/// </summary>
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
