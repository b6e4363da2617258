/*
 * Shows an account picker screen. The owner must set accounts, selectedAccount, GoBack and
 * SelectAccount before the view is created, because OnCreateView wires the header and list and
 * then builds the adapter from them through LoadAccounts. A tap reads the account from the
 * adapter, invokes GoBack and then passes the account to SelectAccount.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Android.OS;
using AndroidX.Fragment.App;
using Android.Webkit;
using DataAccess.wrBillPayService;

namespace AndroidMobileBanking
{
	public class iPayChooseAccountFragment : AndroidX.Fragment.App.Fragment
	{
		public Action GoBack { get; set; }
		public List<Account> accounts { get; set; }
		public Account selectedAccount { get; set; }
		public Action<Account> SelectAccount { get; set; }

		private ListView listView { get; set; }
		private iPayAccountAdapter adapter { get; set; }

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.iPayChooseAccountLayout, container, false);
			view.SetBackgroundColor(Colors.ScreenBackgroundColor);

			var toolbar = view.FindViewById<RelativeLayout>(Resource.Id.RelativeLayout);
			toolbar.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));

			var titleText = view.FindViewById<TextView>(Resource.Id.HeaderTextView);
			titleText.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));

			var backButton = view.FindViewById<ImageButton>(Resource.Id.BackButton);
			// GoBack is invoked without a null check, so it must be set before the back button is
			// tapped.
			backButton.Click += (s, e) => { GoBack.Invoke(); };

			listView = view.FindViewById<ListView>(Resource.Id.ListView);
			listView.ItemClick += onItemSelected;

			LoadAccounts();

			return view;
		}

		/// <summary>
		/// LoadAccounts needs listView, so it can only run after OnCreateView. It builds a new
		/// adapter, which picks up any later change to accounts or selectedAccount.
		/// </summary>
		public void LoadAccounts()
		{
			adapter = new iPayAccountAdapter(Activity, accounts, selectedAccount);
			listView.Adapter = adapter;
			adapter.NotifyDataSetChanged();
		}

		void onItemSelected(object sender, AdapterView.ItemClickEventArgs e)
		{
			// GetRow is used because the adapter's GetItem returns null.
			var account = ((iPayAccountAdapter)listView.Adapter).GetRow(e.Position);
			GoBack.Invoke();
			SelectAccount.Invoke(account);
		}
	}
}
