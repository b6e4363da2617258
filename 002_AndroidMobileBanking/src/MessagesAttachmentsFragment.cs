/*
 * Lists a message's attachment names and passes the tapped position to the DownloadAttachment
 * delegate; the back button calls GoBack. The host sets attachments, GoBack and DownloadAttachment
 * before the view is created, because OnCreateView builds the adapter from attachments and the
 * handlers call the delegates without null checks. Row positions follow the order of attachments,
 * so the host has to build that list in the same order as the data it indexes.
 */
using System;
using System.Collections.Generic;
using DataAccess;
using DeviceBanking.DTO;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Android.Graphics;
using MimeTypes;
using Fragment = AndroidX.Fragment.App.Fragment;
using FragmentManager = AndroidX.Fragment.App.FragmentManager;
using Android.Content.PM;

namespace AndroidMobileBanking
{
public class MessagesAttachmentsFragment : Fragment
{
		public Action GoBack { get; set; }
		/// <summary>
		/// Read once in OnCreateView, and the adapter keeps this same list.
		/// </summary>
		public List<string>  attachments{ get; set; } 
		public Action<int> DownloadAttachment { get; set; }
		private ListView listView { get; set; }
		private MessagesAttachmentsAdapter adapter { get; set; }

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
			title.Text = "Attachments";
			ImageButton back = (ImageButton)view.FindViewById (Resource.Id.back);
			back.Click += (sender, args) => GoBack ();
			listView = (ListView)view.FindViewById (Resource.Id.list);
			listView.ItemClick += onItemSelected;
			listView.SetBackgroundColor(Colors.CellBackgroundColor);
			// Activity is the hosting activity at view-creation time, and the adapter inflates
			// rows with its LayoutInflater.
			adapter = new MessagesAttachmentsAdapter (Activity, attachments);
			listView.Adapter = adapter;
			adapter.NotifyDataSetChanged ();
			return view;
		}

		private void onItemSelected(object sender, AdapterView.ItemClickEventArgs e)
		{
			// Only the row position is passed on; the download and any error toast happen in the
			// host's delegate.
			DownloadAttachment (e.Position);
		}
	}
}
