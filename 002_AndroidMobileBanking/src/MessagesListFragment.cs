/*
 * Lists secure messages for one folder (Inbox, Trash or Sent) and hosts child screens for reading
 * and composing them. RefreshMessages fetches the folder off the UI thread into currentState,
 * relabels the folder radios and rebinds the list. Tapping a row opens a details fragment, and
 * long-pressing one offers deletion. The details and create fragments receive delegates back into
 * this class, so navigation, reply, delete and reload all run here against currentState,
 * currentFolder and currentMessage. Each Show method pushes an action onto the activity's
 * BackActions and each Hide pops the last entry, so shows and hides must pair in stack order.
 */
using System;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using DeviceBanking.DTO;
using DataAccess;
using System.Linq;
using Android.Text;
using AndroidX.Fragment.App;

namespace AndroidMobileBanking
{
	public class MessagesListFragment : Fragment
	{
        View mainView { get; set; }
        RadioButton inboxRadio { get; set; }
        RadioButton trashRadio { get; set; }
        RadioButton sentRadio { get; set; }
        ProgressBar progressBar { get; set; }
        ListView listView { get; set; }
        TextView noMessagesTextView { get; set; }

        MessagesAdapter adapter { get; set; }
        MessageDetailsFragment detailsFragment { get; set; }
        MessagesCreateFragment createFragment { get; set; }

        /// <summary>
        /// Result of the last folder load, or a fresh empty SecureMessageState after a failed one;
        /// navigation, reply and compose read its FolderMessages, Contacts and UserSubjects.
        /// </summary>
        SecureMessageState currentState { get; set; }
        /// <summary>
        /// Message open in the details screen: set by a tap and moved by NextMessage and
        /// PreviousMessage, and used by Reply and DeleteMessage.
        /// </summary>
        SecureMessage currentMessage { get; set; }
        /// <summary>
        /// Copied from FileSizeLimitInMB on every refresh, before the Folders check.
        /// </summary>
        decimal maxUploadSize { get; set; }

        /// <summary>
        /// Folder key sent to the server and matched against Folders keys; RefreshMessages turns an
        /// empty value into "Inbox".
        /// </summary>
        string currentFolder { get; set; }

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.messages_list, container, false);
            view.SetBackgroundColor(Colors.ScreenBackgroundColor);

            mainView = view;

            var headerLayout = view.FindViewById<RelativeLayout>(Resource.Id.headerLayout);
            headerLayout.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
            var headerTextView = view.FindViewById<TextView>(Resource.Id.messagesTextView);
            headerTextView.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
            var menuButton = view.FindViewById<ImageButton>(Resource.Id.messagesMenuButton);
            // The cast assumes the host activity is a LoggedInActivity; the other handlers here
            // make the same assumption.
            menuButton.Click +=  delegate
            {
                (Activity as LoggedInActivity).ShowMenu();
            };

            // HeaderIconsLight is stored as a string, and Boolean.Parse throws unless it reads
            // "True" or "False" (case ignored); when it is false, the dark menu icon is used.
            if (!Boolean.Parse(Settings.Instance.HeaderIconsLight))
            {
                menuButton.SetImageResource(Resource.Drawable.ic_nav_menu);
            }

            var radioGroup = view.FindViewById<RadioGroup>(Resource.Id.messagesRadioGroup);
            radioGroup.CheckedChange += RadioGroup_CheckedChange;

            inboxRadio = view.FindViewById<RadioButton>(Resource.Id.messagesInboxRadio);
            inboxRadio.SetTextColor(Colors.BlackWhiteTextColor);
            trashRadio = view.FindViewById<RadioButton>(Resource.Id.messagesTrashRadio);
            trashRadio.SetTextColor(Colors.BlackWhiteTextColor);
            sentRadio = view.FindViewById<RadioButton>(Resource.Id.messagesSentRadio);
            sentRadio.SetTextColor(Colors.BlackWhiteTextColor);

            if (Colors.IsDarkMode)
            {
                inboxRadio.ButtonTintList = Colors.DarkModeTintList;
                trashRadio.ButtonTintList = Colors.DarkModeTintList;
                sentRadio.ButtonTintList = Colors.DarkModeTintList;
            }

            progressBar = view.FindViewById<ProgressBar>(Resource.Id.messagesProgressBar);

            listView = view.FindViewById<ListView>(Resource.Id.messagesListView);
            // A tap opens the message, and a long press asks to delete it.
            listView.ItemClick += onItemSelected;
            listView.ItemLongClick += ListView_ItemLongClick;

            noMessagesTextView = view.FindViewById<TextView>(Resource.Id.noMessagesTextView);

            var newMessage = view.FindViewById<ImageButton>(Resource.Id.newMessageButton);
            newMessage.Click += (sender, e) =>
            {
                ShowCreateMessage();
            };

            if (Colors.IsDarkMode)
            {
                newMessage.SetImageResource(Resource.Drawable.ic_black_edit);
                newMessage.SetBackgroundColor(Colors.CellBackgroundColor);
            }

            // Not awaited, so the view is returned while the first load, which defaults to Inbox,
            // is still running.
            RefreshMessages();

            return view;
        }

        /// <summary>
        /// Radios are tested in order, so any state where neither Inbox nor Trash is checked
        /// selects Sent.
        /// </summary>
        void RadioGroup_CheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
            if (inboxRadio.Checked)
            {
                currentFolder = "Inbox";
            }
            else if (trashRadio.Checked)
            {
                currentFolder = "Trash";
            }
            else
            {
                currentFolder = "Sent";
            }

            RefreshMessages();
        }

        /// <summary>
        /// Returns Task&lt;bool&gt;, which lets it be handed to the child fragments as their
        /// RefreshMessages delegate; it returns true after both a failed and a successful load.
        /// </summary>
        public async Task<bool> RefreshMessages()
        {
            progressBar.Visibility = ViewStates.Visible;

            if (String.IsNullOrWhiteSpace(currentFolder))
            {
                currentFolder = "Inbox";
            }

            // The server call runs on a worker thread, and the await resumes on the UI thread
            // before the views are touched.
            currentState = await Task.Run(() =>
            {
                return TransactionManager.SecureMessagesChangeFolder(null, null, currentFolder);
            });
            maxUploadSize = currentState.FileSizeLimitInMB;
            // Null Folders is treated as a failed load: the state is reset, an error dialog is
            // shown, and the list keeps whatever adapter it had before.
            if(currentState.Folders == null)
            {
                currentState = new SecureMessageState();
                ((LoggedInActivity)Activity).alertDialog = new global::Android.App.AlertDialog.Builder(Activity).SetTitle("Connection Error")
                                                       .SetMessage("There was an error loading your messages. Please try again.")
                                                       .SetCancelable(false)
                                                       .SetNegativeButton("Ok", (senderAlert, args) =>
                    {})
                                                       .Show();
                progressBar.Visibility = ViewStates.Gone;
                return true;
            }

            // Only the three fixed keys are used, and their values become the radio labels; a key
            // missing from Folders leaves that radio's text unchanged.
            foreach(KeyValuePair<string,string> folder in currentState.Folders)
            {
                if(folder.Key == "Inbox")
                {
                    inboxRadio.Text = folder.Value;
                }

                if (folder.Key == "Trash")
                {
                    trashRadio.Text = folder.Value;
                }

                if (folder.Key == "Sent")
                {
                    sentRadio.Text = folder.Value;
                }
            }

            adapter = new MessagesAdapter(Activity, new List<SecureMessage>());

            listView.Adapter = adapter;
            adapter.NotifyDataSetChanged();

            var transfers = currentState.FolderMessages;

            adapter = new MessagesAdapter(Activity, transfers);

            listView.Adapter = adapter;
            adapter.NotifyDataSetChanged();

            // An empty folder hides the list and shows the "no messages" text instead.
            if (adapter.Count > 0)
            {
                listView.Visibility = ViewStates.Visible;
                noMessagesTextView.Visibility = ViewStates.Gone;
            }
            else
            {
                listView.Visibility = ViewStates.Gone;
                noMessagesTextView.Visibility = ViewStates.Visible;
            }

            progressBar.Visibility = ViewStates.Gone;

            return true;
        }

        void onItemSelected(object sender, Android.Widget.AdapterView.ItemClickEventArgs itemClickEventArgs)
        {
            // The position is resolved through the adapter bound at tap time, so it matches the
            // rows on screen.
            var messageSelected = (listView.Adapter as MessagesAdapter).GetRow(itemClickEventArgs.Position);
            currentMessage = messageSelected;
            ShowMessageDetails(messageSelected);
        }

        void ListView_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            // Messages in Sent cannot be deleted, so a long press there does nothing.
            if(currentFolder == "Sent")
            {
                //no delete from sent messages
                return;
            }

            // The row is captured before the dialog opens, so "Yes" deletes that message even if
            // the list reloads in between.
            var item = (listView.Adapter as MessagesAdapter).GetRow(e.Position);
            (Activity as LoggedInActivity).alertDialog = new global::Android.App.AlertDialog.Builder(Activity).SetTitle("Are you sure?")
                                                   .SetMessage("Are you sure you want to delete this message?")
                                                   .SetCancelable(false)
                                                   .SetPositiveButton("Yes", async (senderAlert, args) =>
                {
                    // The delete runs off the UI thread, and its result is not checked before the
                    // folder is reloaded.
                    await Task.Run(() =>
                    {
                        return TransactionManager.SecureMessagesDeleteMessage(item.ID);
                    });
                    RefreshMessages();
                })
                                                   .SetNegativeButton("No", (senderalert, args) =>
                {
                })
                                                   .Show();
        }

        /// <summary>
        /// Reply is offered only in Inbox when the sender equals some contact's value; with no
        /// match, FirstOrDefault yields a default pair whose Value is null, so reply is hidden.
        /// </summary>
        public bool IsReplyVisible()
        {
            var pair = currentState.Contacts.Where(c => c.Value == currentMessage.From).FirstOrDefault();
            return currentFolder == "Inbox" && !String.IsNullOrWhiteSpace(pair.Value);
        }

        /// <summary>
        /// Moves forward through the loaded folder and wraps at the end: with 3 messages and the
        /// current one at index 2, it opens index 0. An empty folder closes the details screen
        /// instead.
        /// </summary>
        public void NextMessage()
        {
            SecureMessage nextMessage = null;
            if (currentState.FolderMessages.Count == 0)
            {
                HideMessageDetails();
                return;
            }
            // If no message has the current ID, IndexOf(null) returns -1, so the next message
            // becomes index 0.
            int currentIndex = currentState.FolderMessages.IndexOf(currentState.FolderMessages.Where(sm => sm.ID == currentMessage.ID).FirstOrDefault());
            if (currentIndex == currentState.FolderMessages.Count - 1)
            {
                nextMessage = currentState.FolderMessages[0];
            }
            else
            {
                nextMessage = currentState.FolderMessages[currentIndex + 1];
            }

            currentMessage = nextMessage;
            detailsFragment.LoadSecureMessage(nextMessage, currentFolder == "Sent", IsReplyVisible());
        }

        /// <summary>
        /// async void, so callers cannot await the delete; it neither reloads the list nor moves to
        /// another message.
        /// </summary>
        public async void DeleteMessage()
        {
            await Task.Run(() =>
            {
                return TransactionManager.SecureMessagesDeleteMessage(currentMessage.ID);
            });
        }

        /// <summary>
        /// Moves backward and wraps: index 0, or -1 when the current ID is not found, goes to the
        /// last message; with 3 messages, index 1 goes to index 0.
        /// </summary>
        public void PreviousMessage()
        {
            SecureMessage previousMessage = null;
            if (currentState.FolderMessages.Count == 0)
            {
                HideMessageDetails();
                return;
            }
            int currentIndex = currentState.FolderMessages.IndexOf(currentState.FolderMessages.Where(sm => sm.ID == currentMessage.ID).FirstOrDefault());
            if (currentIndex <= 0)
            {
                previousMessage = currentState.FolderMessages[currentState.FolderMessages.Count - 1];
            }
            else
            {
                previousMessage = currentState.FolderMessages[currentIndex - 1];
            }

            currentMessage = previousMessage;
            detailsFragment.LoadSecureMessage(previousMessage, currentFolder == "Sent", IsReplyVisible());
        }

		/// <summary>
		/// Wires every details callback back into this fragment, then adds the details screen over
		/// mainView. CommitNow attaches it synchronously, so it already exists when
		/// LoadSecureMessage runs.
		/// </summary>
		public void ShowMessageDetails(SecureMessage message)
		{
            detailsFragment = new MessageDetailsFragment();
            detailsFragment.GoBack = HideMessageDetails;
            detailsFragment.RefreshMessages = RefreshMessages;
            detailsFragment.NextMessage = NextMessage;
            detailsFragment.DeleteMessage = DeleteMessage;
            detailsFragment.PreviousMessage = PreviousMessage;
            detailsFragment.Reply = Reply;
            detailsFragment.currentMessage = message;
            var transaction = ChildFragmentManager.BeginTransaction();
            (Activity as LoggedInActivity).BackActions.Add(new Action(() => HideMessageDetails()));
            transaction.Add(mainView.Id, detailsFragment, "detailsFragment");
            transaction.CommitNow();

            detailsFragment.LoadSecureMessage(message, currentFolder == "Sent", IsReplyVisible());
		}

        /// <summary>
        /// Does nothing until details have been shown once; otherwise it pops the top back action
        /// and removes the details fragment.
        /// </summary>
        public void HideMessageDetails()
        {
            if (detailsFragment != null)
            {
                var transaction = ChildFragmentManager.BeginTransaction();
                (Activity as LoggedInActivity).BackActions.RemoveAt((Activity as LoggedInActivity).BackActions.Count - 1);
                transaction.Remove(detailsFragment);
                // Commit is queued rather than run immediately, unlike the CommitNow used when
                // showing.
                transaction.Commit();
            }
        }

        /// <summary>
        /// Opens the composer with the open message as the one being replied to.
        /// </summary>
        public void Reply()
        {
            ShowCreateMessage(currentMessage);
        }

        /// <summary>
        /// A null replyMessage opens a blank new message. The composer gets its contacts and
        /// subjects from the last load, so it reflects currentState at the moment it opens.
        /// </summary>
        public void ShowCreateMessage(SecureMessage replyMessage = null)
        {
            createFragment = new MessagesCreateFragment();
            createFragment.GoBack = HideCreateMessage;
            createFragment.RefreshMessages = RefreshMessages;
            createFragment.contacts = currentState.Contacts;
            createFragment.subjects = currentState.UserSubjects;
            createFragment.replyMessage = replyMessage;

            var transaction = ChildFragmentManager.BeginTransaction();
            (Activity as LoggedInActivity).BackActions.Add(new Action(() => HideCreateMessage()));
            transaction.Add(mainView.Id, createFragment, "createFragment");
            transaction.Commit();
        }

        /// <summary>
        /// Mirror of HideMessageDetails for the composer, and it relies on the same stack order of
        /// BackActions.
        /// </summary>
        public void HideCreateMessage()
        {
            if (createFragment != null)
            {
                var transaction = ChildFragmentManager.BeginTransaction();
                (Activity as LoggedInActivity).BackActions.RemoveAt((Activity as LoggedInActivity).BackActions.Count - 1);
                transaction.Remove(createFragment);
                transaction.Commit();
            }
        }

        /// <summary>
        /// Forwards to the details screen, so ShowMessageDetails must have created detailsFragment
        /// first.
        /// </summary>
        public void PermissionsCheckDownloadAttachment()
        {
            detailsFragment.PermissionsCheckDownloadAttachment();
        }
	}
}
