/*
 * Shows one secure message (subject, sender, recipient, date and body) with buttons to delete it,
 * reply, step to the previous or next message and open its attachments. Navigation and list
 * refresh are not done here: the host sets the GoBack, RefreshMessages, NextMessage,
 * PreviousMessage and Reply delegates, and the buttons wired in OnCreateView call them.
 * LoadSecureMessage writes to the views found in OnCreateView, so it has to run after the view
 * exists. It stores the message in currentMessage, which the delete handler, the attachments list
 * and DownloadAttachment all read later. Attachments open in a child MessagesAttachmentsFragment,
 * and its row taps call back into DownloadAttachment by position.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using DataAccess;
using DeviceBanking.DTO;
using Environment = Android.OS.Environment;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace AndroidMobileBanking
{
	public class MessageDetailsFragment : Fragment
	{
		public Action GoBack { get; set; }
		public Func<System.Threading.Tasks.Task<bool>> RefreshMessages { get; set; }
		public System.Action NextMessage { get; set; }
		public System.Action DeleteMessage { get; set; }
		public System.Action PreviousMessage { get; set; }
		public System.Action Reply { get; set; }
		/// <summary>
		/// Set by LoadSecureMessage. The delete handler, ShowMessageAttachments and
		/// DownloadAttachment each read its ID or Attachments without a null check, so a message
		/// has to be loaded first.
		/// </summary>
		public SecureMessage currentMessage { get; set; }
		private ProgressBar progressBar { get; set; }
		private Button replyButton { get; set; }
		private TextView subjectTextView { get; set; }
		private TextView fromTextView { get; set; }
		private TextView toTextView { get; set; }
		private TextView dateTextView { get; set; }
		private ImageButton attachmentButton { get; set; }
		private TextView descriptionTextView { get; set; }
		private ImageButton deleteButton { get; set; }
		/// <summary>
		/// Kept so HideMessageAttachments can remove the child fragment that ShowMessageAttachments
		/// added; each Show call replaces it with a new instance.
		/// </summary>
		private MessagesAttachmentsFragment attachmentsFragments { get; set; }
		/// <summary>
		/// Root of the inflated layout; its Id is the container id passed to ft.Add in
		/// ShowMessageAttachments.
		/// </summary>
		private View mainView { get; set; }

		public override void OnCreate(Bundle savedInstanceState) {
			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// attachToRoot is false because the fragment manager attaches the returned view to
			// container itself.
			View view = inflater.Inflate(Resource.Layout.secure_message_detail, container, false);
			view.SetBackgroundColor(Colors.ScreenBackgroundColor);
			mainView = view;
			RelativeLayout header = (RelativeLayout)view.FindViewById(Resource.Id.header);
			header.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
			TextView title = (TextView)view.FindViewById (Resource.Id.title);
			title.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
			ImageButton back = (ImageButton)view.FindViewById (Resource.Id.back);
			back.Click += (sender, args) => GoBack ();
			replyButton = (Button)view.FindViewById (Resource.Id.reply_button);
			replyButton.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
			replyButton.Click += (sender, args) => Reply ();
			// HeaderIconsLight is a string setting; bool.Parse accepts only "True" or "False" in
			// any letter case and throws on any other value, which would fail view creation.
			if (bool.Parse(Settings.Instance.HeaderIconsLight))
			{
				back.SetImageResource(Resource.Drawable.back);
			} else {
				back.SetImageResource(Resource.Drawable.backnav);
			}

			progressBar = (ProgressBar)view.FindViewById(Resource.Id.progress_bar);

			subjectTextView = (TextView)view.FindViewById (Resource.Id.subject_detail);

			fromTextView = (TextView)view.FindViewById(Resource.Id.from_detail);

			toTextView = (TextView)view.FindViewById(Resource.Id.to_detail);

			dateTextView = (TextView)view.FindViewById(Resource.Id.date);

			attachmentButton = (ImageButton)view.FindViewById(Resource.Id.attachment_button);
			attachmentButton.Click += (sender, args) => ShowMessageAttachments();

			descriptionTextView = (TextView)view.FindViewById(Resource.Id.description);

			ImageButton previousMessageButton = (ImageButton)view.FindViewById (Resource.Id.previous_button);
			previousMessageButton.Click += (sender, args) => PreviousMessage();

			deleteButton = (ImageButton)view.FindViewById(Resource.Id.delete_button);
			// Deleting asks for confirmation first, and "No" does nothing. The dialog is stored on
			// the host's alertDialog field, so the host must be a LoggedInActivity or the cast
			// throws.
			deleteButton.Click += (sender, args) => 
			{
				((LoggedInActivity)Activity).alertDialog = new global::Android.App.AlertDialog.Builder (Activity)
				.SetTitle ("Are you sure?")
				.SetMessage ("Are you sure you want to delete this message?")
				.SetPositiveButton ("Yes", async (o, e) =>
				{
					// Delete, refresh and advance run in this order so NextMessage steps through
					// the list as it is after the deletion. If any step throws, the progress bar
					// is hidden and an error is shown.
					try {
						progressBar.Visibility = ViewStates.Visible;
						// The service call runs on a worker thread through Task.Run. The await
						// resumes on the caller's context, so the progress bar and toast that
						// follow stay on the UI thread.
						await System.Threading.Tasks.Task.Run(() => TransactionManager.SecureMessagesDeleteMessage(currentMessage.ID));
						await RefreshMessages();
						NextMessage();
						progressBar.Visibility = ViewStates.Gone;
					} catch (Exception ex) {
						progressBar.Visibility = ViewStates.Gone;
						Toast.MakeText (Activity, "Error deleting message, please try again.", ToastLength.Long).Show ();
					}
				})
				.SetNegativeButton ("No", (o, e) => { })
				.Show ();
			};

			ImageButton nextMessageButton = (ImageButton)view.FindViewById (Resource.Id.next_button);
			nextMessageButton.Click += (sender, args) => NextMessage();

			// In dark mode the text colours switch and the icons switch to their white drawables;
			// otherwise the layout's own colours and images stay.
			if (Colors.IsDarkMode) {
				subjectTextView.SetTextColor (Colors.CurrencyTextColor);
				((TextView)view.FindViewById(Resource.Id.subject_tag)).SetTextColor (Colors.AccountCellTextColor);
				fromTextView.SetTextColor (Colors.DescriptionSecondaryTextColor);
				((TextView)view.FindViewById(Resource.Id.from_tag)).SetTextColor (Colors.AccountCellTextColor);
				toTextView.SetTextColor (Colors.DescriptionSecondaryTextColor);
				((TextView)view.FindViewById(Resource.Id.to_tag)).SetTextColor (Colors.AccountCellTextColor);
				dateTextView.SetTextColor (Colors.DescriptionSecondaryTextColor);
				((TextView)view.FindViewById(Resource.Id.attachment_tag)).SetTextColor (Colors.AccountCellTextColor);
				attachmentButton.SetImageResource (Resource.Drawable.attachmentwhite);
				descriptionTextView.SetTextColor (Colors.DescriptionSecondaryTextColor);
				((View)view.FindViewById<RelativeLayout>(Resource.Id.divider_description)).SetBackgroundColor(Colors.CellBackgroundColor);
				previousMessageButton.SetImageResource (Resource.Drawable.back);
				deleteButton.SetImageResource (Resource.Drawable.deletewhite);
				nextMessageButton.SetImageResource (Resource.Drawable.next);
			}
			return view;
		}

		/// <summary>
		/// Fills the screen from message after marking it viewed on the server. With isSent, From
		/// shows "You", To shows the message's From value and delete is hidden. Nothing here sets
		/// the reply or delete button back, so a later call with showReply false keeps an earlier
		/// visible reply button, and delete stays hidden after a sent message.
		/// </summary>
		public async void LoadSecureMessage(SecureMessage message, bool isSent, bool showReply) {
			progressBar.Visibility = ViewStates.Visible;
			currentMessage = message;
			// The views keep their previous content, with the progress bar showing, until this
			// call returns.
			await System.Threading.Tasks.Task.Run(() => TransactionManager.SecureMessagesViewMessage(message.ID));
			// The refresh is started but not awaited, so the fields below are filled while the
			// list refresh may still be running.
			RefreshMessages();
			subjectTextView.Text = message.Subject;
			fromTextView.Text = message.From;
			toTextView.Text = message.To;
			dateTextView.Text = message.SentDate.ToString();
			// A null Attachments hides the attachment button; any non-null collection shows it,
			// even an empty one.
			if (message.Attachments != null) {
				attachmentButton.Visibility = ViewStates.Visible;
			} else {
				attachmentButton.Visibility = ViewStates.Gone;
			}
			descriptionTextView.Text = message.Body;
			if (isSent) {
				fromTextView.Text = "You";
				toTextView.Text = message.From;
				deleteButton.Visibility = ViewStates.Gone;
			}
			if (showReply) {
				replyButton.Visibility = ViewStates.Visible;
			}
			progressBar.Visibility = ViewStates.Gone;
		}

		/// <summary>
		/// Collects each entry's Value in the order of currentMessage.Attachments, so a row
		/// position passed back to DownloadAttachment indexes the same entry.
		/// HideMessageAttachments is also added to the activity's BackActions, and CommitNow adds
		/// the child fragment before this method returns.
		/// </summary>
		public void ShowMessageAttachments() {
			attachmentsFragments = new MessagesAttachmentsFragment ();
			attachmentsFragments.GoBack = HideMessageAttachments;
			List<string> attachmentsList = new List<string> ();
			foreach (var entry in currentMessage.Attachments) {
				attachmentsList.Add (entry.Value);
			}
			attachmentsFragments.attachments = attachmentsList;
			attachmentsFragments.DownloadAttachment = DownloadAttachment;
			var ft = ChildFragmentManager.BeginTransaction ();
			((LoggedInActivity)Activity).BackActions.Add (HideMessageAttachments);
			ft.Add (mainView.Id, attachmentsFragments, "attachmentsFragments");
			ft.CommitNow ();
		}

		/// <summary>
		/// Whatever calls it, this removes the last BackActions entry, pairing with the Add in
		/// ShowMessageAttachments, so the two have to stay balanced. Commit here is scheduled,
		/// unlike the CommitNow used to show the list.
		/// </summary>
		public void HideMessageAttachments() {
			if (attachmentsFragments != null) {
				var ft3 = ChildFragmentManager.BeginTransaction ();
				((LoggedInActivity)Activity).BackActions.RemoveAt (((LoggedInActivity)Activity).BackActions.Count - 1);
				ft3.Remove (attachmentsFragments);
				ft3.Commit ();
			}
		}

		/// <summary>
		/// Repeats the last DownloadAttachment request with the index saved in attemptedIndex, so
		/// the caller does not need to know which row was tapped.
		/// </summary>
		public void PermissionsCheckDownloadAttachment()
		{
			DownloadAttachment (attemptedIndex);
		}

		/// <summary>
		/// Last index passed to DownloadAttachment; it is 0 until the first call.
		/// </summary>
		int attemptedIndex { get; set; }

		/// <summary>
		/// The attachment body arrives as base64 and is fetched and decoded inside the try block, so a
		/// fetch or decode failure is reported like a write failure.
		/// </summary>
		public async void DownloadAttachment(int attachmentIndex)
		{
			// Saved before any work, so PermissionsCheckDownloadAttachment can retry this same
			// index even if this attempt fails.
			attemptedIndex = attachmentIndex;
			try
			{
				string base64 = await System.Threading.Tasks.Task.Run(() => TransactionManager.SecureMessagesGetAttachmentContent(currentMessage.Attachments[attachmentIndex].Key));
				byte[] bytes = Convert.FromBase64String(base64);
				// GetFullPath resolves "." and ".." segments in both paths, so the prefix test
				// below compares resolved locations.
				var downloadsPath = System.IO.Path.GetFullPath(Environment.GetExternalStoragePublicDirectory (Environment.DirectoryDownloads).ToString());
				var filePath = System.IO.Path.GetFullPath(System.IO.Path.Combine(downloadsPath, currentMessage.Attachments[attachmentIndex].Value));
				// The prefix always ends in a separator so that a sibling folder sharing the same
				// leading text fails the test. With downloadsPath /storage/Download, the name
				// ../Download2/x resolves to /storage/Download2/x, which does not start with
				// /storage/Download/. An absolute name replaces the folder in Path.Combine and
				// fails the same way.
				var downloadsPrefix = downloadsPath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) ? downloadsPath : downloadsPath + System.IO.Path.DirectorySeparatorChar;
				if (!filePath.StartsWith(downloadsPrefix, StringComparison.Ordinal))
				{
					throw new IOException("Attachment name does not resolve to a file in the downloads folder.");
				}
				// The write also runs on a worker thread, and WriteAllBytes overwrites any
				// existing file of the same name.
				await System.Threading.Tasks.Task.Run(() => System.IO.File.WriteAllBytes(filePath, bytes));
				// This toast appears only after the bytes have been written.
				Toast.MakeText (Activity, "Downloading...", ToastLength.Long).Show ();
			}
			catch(Exception ex)
			{
				// The IOException from the path check also ends here, so a rejected name shows the
				// same message as any other download error.
				Toast.MakeText (Activity, "Error downloading, please try again.", ToastLength.Long).Show ();
			}
		}
	}
}
