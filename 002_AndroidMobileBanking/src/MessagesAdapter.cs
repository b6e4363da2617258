/*
 * Supplies one list row per SecureMessage: an envelope icon chosen by opened state and by whether
 * Attachments is null, the sent date split into month, day, year and time, and the subject. The
 * list passed to the constructor is stored by reference, so later changes to it appear once the
 * list view is notified. Callers get a row's message through GetRow, because GetItem returns null
 * and each item id is just the position.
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
	public class MessagesAdapter : BaseAdapter
	{
		private Android.App.Activity context;

		private List<SecureMessage> items { get; set; }

		public MessagesAdapter (Android.App.Activity context, List<SecureMessage> transfers) : base()
		{
			this.context = context;
			this.items = transfers;
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			// convertView is ignored, so every call inflates a new row.
			var view = (RelativeLayout)context.LayoutInflater.Inflate (Resource.Layout.secure_message_row, parent, false);
			SecureMessage message = items.ElementAt (position);
			ImageView icon = (ImageView)view.FindViewById<ImageView> (Resource.Id.icon);
			// Four icons cover the combinations of opened or unopened and Attachments null or not.
			if (message.Opened)
			{
				if (message.Attachments == null)
				{
					icon.SetImageResource (Resource.Drawable.emailnoattachmentopen);
				} else {
					icon.SetImageResource (Resource.Drawable.emailopenattachment);
				}
			} else {
				if (message.Attachments == null)
				{
					icon.SetImageResource (Resource.Drawable.mailclosednoattachment);
				} else {
					icon.SetImageResource (Resource.Drawable.mailclosedattachment);
				}
			}
			TextView month = (TextView)view.FindViewById<TextView> (Resource.Id.month);
			// Takes the first three letters of the full month name in the current culture, so
			// September becomes Sep.
			month.Text = message.SentDate.ToString ("MMMM").Substring (0, 3);
			string day = message.SentDate.Day.ToString ();
			// Pads single-digit days, so 7 becomes 07 and 15 stays 15.
			if (day.Length == 1) {
				day = "0" + day;
			}
			TextView date = (TextView)view.FindViewById<TextView> (Resource.Id.date);
			date.Text = day;
			TextView year = (TextView)view.FindViewById<TextView> (Resource.Id.year);
			year.Text = message.SentDate.ToString ("yyyy");
			TextView time = (TextView)view.FindViewById<TextView> (Resource.Id.time);
			time.Text = message.SentDate.ToShortTimeString ();
			TextView subject = (TextView)view.FindViewById<TextView> (Resource.Id.subject);
			// A null, empty or whitespace-only subject shows as [No Subject].
			subject.Text = String.IsNullOrWhiteSpace(message.Subject) ? "[No Subject]" : message.Subject;
			month.SetTextColor (Colors.CurrencyTextColor);
			date.SetTextColor (Colors.CurrencyTextColor);
			year.SetTextColor (Colors.CurrencyTextColor);
			time.SetTextColor (Colors.AccountCellTextColor);
			subject.SetTextColor (Colors.AccountCellTextColor);
			return view;
		}
			
		public override int Count {
			get {
				return items.Count ();
			}
		}

		public SecureMessage GetRow(int position)
		{
			return (SecureMessage)items.ElementAt (position);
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
