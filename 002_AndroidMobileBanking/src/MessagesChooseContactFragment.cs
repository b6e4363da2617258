/*
 * Shows a Choose Contact list and reports the tapped contact through SelectContact. The host sets
 * contacts, selectedContact, GoBack and SelectContact before the view is created; selectedContact
 * only decides which row is checked. A tap calls GoBack first and then passes the chosen id-name
 * pair to SelectContact.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using DeviceBanking.DTO;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace AndroidMobileBanking
{
public class MessagesChooseContactFragment : Fragment
{
		public System.Action GoBack { get; set; }
		/// <summary>
		/// Read once in OnCreateView to build the adapter, and the adapter keeps this same list.
		/// </summary>
		public List<KeyValuePair<long, string>> contacts { get; set; }
		/// <summary>
		/// Used only to place the checkmark; it is not changed when a row is tapped.
		/// </summary>
		public KeyValuePair<long, string> selectedContact { get; set; }
		public System.Action<KeyValuePair<long, string>> SelectContact { get; set; }
		ListView listView { get; set; }
		MessagesChooseContactAdapter adapter { get; set; }

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate (Resource.Layout.list_view, container, false);
			view.SetBackgroundColor(Colors.ScreenBackgroundColor);
			RelativeLayout header = (RelativeLayout)view.FindViewById(Resource.Id.header);
			header.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
			TextView title = (TextView)view.FindViewById (Resource.Id.title);
			title.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
			title.Text = "Choose Contact";
			ImageButton back = (ImageButton)view.FindViewById (Resource.Id.back);
			back.Click += (sender, args) => GoBack ();
			listView = (ListView)view.FindViewById (Resource.Id.list);
			listView.ItemClick += onItemSelected;
			listView.SetBackgroundColor(Colors.CellBackgroundColor);
			adapter = new MessagesChooseContactAdapter (Activity, contacts, selectedContact);
			listView.Adapter = adapter;
			adapter.NotifyDataSetChanged ();
			return view;
		}

		private void onItemSelected(object sender, AdapterView.ItemClickEventArgs e)
		{
			// The adapter is taken from the sender; it is the same adapter that OnCreateView
			// assigned.
			var listView = (ListView)sender;
			KeyValuePair<long, string> transactionType = ((MessagesChooseContactAdapter)listView.Adapter).GetRow (e.Position);
			// GoBack runs before SelectContact, so the host's selection handler runs only after
			// GoBack has returned.
			GoBack ();
			SelectContact (transactionType);
		}
	}
}
