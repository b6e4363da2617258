/*
 * Shows one row per attachment name, reusing the accounts_list_row layout with its checkmark
 * hidden on every row. The owning fragment supplies the names and handles taps by position. GetRow
 * returns a name by position, while GetItem returns null and each item id is the position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Media;
using Android.Graphics;
using Java.IO;
using Android.Webkit;
using Environment = Android.OS.Environment;
using Android.App;
using Android.Content;
using Android.Net;
using Android.Content.PM;
using Android.Runtime;
using MimeTypes;
using Android.Media.Effect;
using Android.Content.Res;
using DeviceBanking.DTO;

namespace AndroidMobileBanking
{
	public class MessagesAttachmentsAdapter : BaseAdapter
	{
		private Android.App.Activity context;

		private List<string> items { get; set; }

		public MessagesAttachmentsAdapter (Android.App.Activity context, List<string> attachments) : base()
		{
			this.context = context;
			this.items = attachments;
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			// A new row is inflated for every position; convertView is not reused.
			var view = (RelativeLayout)context.LayoutInflater.Inflate (Resource.Layout.accounts_list_row, parent, false);
			view.SetBackgroundColor(Colors.CellBackgroundColor);
			string attachment = items.ElementAt (position);
			TextView attachmentText = (TextView)view.FindViewById<TextView> (Resource.Id.title);
			attachmentText.SetTextColor(Colors.AccountCellTextColor);
			ImageView checkmark = (ImageView)view.FindViewById<ImageView> (Resource.Id.checkmark);
			// Calling ToString on a string returns that same string, so a null entry throws here.
			attachmentText.Text = attachment.ToString ();
			if (Colors.IsDarkMode) {
				checkmark.SetImageResource (Resource.Drawable.checkwhite);
			}
			// Every row hides the layout's checkmark, so only the title text shows.
			checkmark.Visibility = ViewStates.Gone;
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
