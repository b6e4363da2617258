/*
 * Shows a Choose Subject list and reports the tapped subject through SelectSubject. The host sets
 * subjects, selectedSubject, GoBack and SelectSubject before the view is created; selectedSubject
 * only decides which row is checked. A tap calls GoBack first and then passes the chosen string to
 * SelectSubject.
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
	public class MessagesChooseSubjectFragment : Fragment
	{
		public System.Action GoBack { get; set; }
		/// <summary>
		/// Read once in OnCreateView to build the adapter, and the adapter keeps this same list.
		/// </summary>
		public List<string> subjects { get; set; }
		/// <summary>
		/// Used only to place the checkmark; it is not updated when a row is tapped.
		/// </summary>
		public string selectedSubject { get; set; }
		public System.Action<string> SelectSubject { get; set; }
		ListView listView { get; set; }
		MessagesChooseSubjectAdapter adapter { get; set; }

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
			title.Text = "Choose Subject";
			ImageButton back = (ImageButton)view.FindViewById (Resource.Id.back);
			back.Click += (sender, args) => GoBack ();
			listView = (ListView)view.FindViewById (Resource.Id.list);
			listView.ItemClick += onItemSelected;
			listView.SetBackgroundColor(Colors.CellBackgroundColor);
			adapter = new MessagesChooseSubjectAdapter (Activity, subjects, selectedSubject);
			listView.Adapter = adapter;
			adapter.NotifyDataSetChanged ();
			return view;
		}

		private void onItemSelected(object sender, AdapterView.ItemClickEventArgs e)
		{
			// The adapter comes from the sender; it is the one OnCreateView assigned to listView.
			var listView = (ListView)sender;
			string subject = ((MessagesChooseSubjectAdapter)listView.Adapter).GetRow (e.Position);
			// GoBack runs before SelectSubject, so the host's selection handler runs only after
			// GoBack has returned.
			GoBack ();
			SelectSubject (subject);
		}
	}
}
