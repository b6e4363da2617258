/*
 * Shows the device's quick balances in a list. A progress bar stays visible while
 * TransactionManager.GetSnapBalances runs on a background thread for Settings.Instance.DeviceID.
 * The accounts are then bound through an AccountsAdapter, and the list replaces the progress bar.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using DataAccess;
using DeviceBanking.DTO;
using AndroidX.RecyclerView.Widget;

namespace AndroidMobileBanking
{
	public class QuickBalanceFragment : Fragment
	{
		ProgressBar progressBar { get; set; }
		RecyclerView recyclerView;
		AccountsAdapter adapter { get; set; }

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View v = inflater.Inflate(Resource.Layout.fragment_quickbalance, container, false);
			progressBar = v.FindViewById<ProgressBar>(Resource.Id.quickBalance_progressBar);
			recyclerView = v.FindViewById<RecyclerView>(Resource.Id.quickBalance_recyclerView);
			recyclerView.HasFixedSize = true;
			recyclerView.AddItemDecoration(new DividerItemDecoration(recyclerView.Context, DividerItemDecoration.Vertical));
			// The list stays hidden until LoadQuickBalance has data, so at first only the progress
			// bar shows.
			recyclerView.Visibility = ViewStates.Gone;


			LoadQuickBalance();
			return v;
		}

		private async void onItemSelected(Account account)
		{

		}
		public async void LoadQuickBalance()
		{

			List<Account> accounts = await Task.Run(() => TransactionManager.GetSnapBalances(Settings.Instance.DeviceID));
			// The fragment may have been detached during the wait. Returning here leaves the views
			// and adapter untouched.
			if (Activity == null)
				return;
			adapter = new AccountsAdapter(accounts, onItemSelected);

			recyclerView.SetAdapter(adapter);
			recyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
			adapter.NotifyDataSetChanged();
			progressBar.Visibility = ViewStates.Gone;
			recyclerView.Visibility = ViewStates.Visible;
		}
	}
}
