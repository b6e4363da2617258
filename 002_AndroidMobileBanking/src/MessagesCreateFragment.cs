/*
 * Builds the screen for composing a secure message. It inflates the layout, themes it from
 * Settings and Colors, and prefills the recipient and subject for either a new message or a reply.
 * The host must set contacts, subjects, replyMessage, GoBack and RefreshMessages before the view
 * is created, because OnCreateView reads them. The contact and subject pickers are child fragments
 * laid over the root view. Each one pushes its hide method onto the activity's BackActions list
 * when shown and pops it when hidden. Sending checks the input, passes a SecureMessageState to
 * TransactionManager on a worker thread, and shows the result in a dialog that is stored on
 * LoggedInActivity.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Fragment.App;
using DeviceBanking.DTO;
using static System.Convert;

namespace AndroidMobileBanking
{
    public class MessagesCreateFragment : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Keeps the inflated root so that the picker fragments can use its Id as their container.
        /// </summary>
        private View mainView { get; set;}

        public Action? GoBack { get; set; }
        /// <summary>
        /// Called after a successful send without awaiting the returned task, so GoBack runs
        /// straight away while the refresh continues.
        /// </summary>
        public Func<Task<bool>> RefreshMessages { get; set; }

        private TextView headerTextView { get; set; }
        private Button sendButton { get; set; }

        private TextView? contactValueTextView { get; set; }
        private TextView? subjectValueTextView { get; set; }
        private TextView? attachmentValueTextView { get; set; }

        private EditText? messageBodyEditText { get; set; }
        private ProgressBar? progressBar { get; set; }

        private MessagesChooseContactFragment? chooseContactFragment { get; set; }

        private MessagesChooseSubjectFragment? chooseSubjectFragment { get; set; }

        /// <summary>
        /// Pairs of an id and a display name. The Key of the chosen pair is sent as EditorContact,
        /// and entry 0 is the default recipient for a new message.
        /// </summary>
        public List<KeyValuePair<long, string>> contacts { get; set; }

        public List<string> subjects { get; set; }
        /// <summary>
        /// Null means a new message. Otherwise its From is matched against contact names and its
        /// Subject is prefixed with "RE: ".
        /// </summary>
        public SecureMessage replyMessage { get; set; }

        /// <summary>
        /// A struct, so a missing match leaves Key 0 and Value null rather than null.
        /// </summary>
        private KeyValuePair<long, string> selectedContact { get; set; }
        /// <summary>
        /// Stays null until a subject is chosen or a reply sets it, and the send handler refuses
        /// null or whitespace.
        /// </summary>
        private string selectedSubject { get; set; }

       public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Use this to return your custom view for this Fragment
            var view = inflater.Inflate(Resource.Layout.fragment_messages_create, container, false);

            view.SetBackgroundColor(Colors.ScreenBackgroundColor);

            mainView = view;
            progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);

            var topHeaderLayout = view.FindViewById<RelativeLayout>(Resource.Id.topHeaderLayout);
            topHeaderLayout.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));

            headerTextView = view.FindViewById<TextView>(Resource.Id.headerTextView);
            headerTextView.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));

            var backButton = view.FindViewById<ImageButton>(Resource.Id.backButton);

            backButton.Click += (a, c) => {
                // Hides the keyboard before leaving, because the body field may still hold focus
                // and the keyboard would stay open over the previous screen.
                InputMethodManager imm = (InputMethodManager)Activity.GetSystemService(Android.Content.Context.InputMethodService);
                imm.HideSoftInputFromWindow(messageBodyEditText.WindowToken, 0);

                GoBack();
            };

            sendButton = view.FindViewById<Button>(Resource.Id.sendButton);

            sendButton.Click += async(a, c) => {
                // Both checks run before any network work, so an invalid message only shows a
                // toast and leaves the spinner hidden.
                if(string.IsNullOrWhiteSpace(selectedSubject)){
                    Toast.MakeText(Activity, "You must select a subject.", Android.Widget.ToastLength.Long).Show();
                    return;
                }

                if(string.IsNullOrWhiteSpace(messageBodyEditText.Text)){
                    Toast.MakeText(Activity, "You must select a message.", Android.Widget.ToastLength.Long).Show();
                    return;
                }

                // The spinner is shown for the call and hidden again after it, whatever the
                // outcome.
                progressBar.Visibility = ViewStates.Visible;

                var state = new SecureMessageState();
                state.EditorContact = selectedContact.Key;
                state.EditorSubject = selectedSubject;
                state.EditorText = messageBodyEditText.Text;

                // Task.Run moves the blocking send off the UI thread. The await resumes on the UI
                // thread, so the view updates after it are valid.
                var resultState =  await Task.Run(() => DataAccess.TransactionManager.SecureMessagesSendMessage(state));
                progressBar.Visibility = ViewStates.Gone;

                if(resultState.Success){
                    // The dialog is stored on the activity's alertDialog field and has no action
                    // beyond closing. GoBack then removes this screen underneath it.
                    var alert = ((LoggedInActivity)Activity).alertDialog = new Android.App.AlertDialog.Builder(Activity)
                        .SetTitle("Success")
                        .SetMessage(resultState.Message)
                        .SetPositiveButton("Ok", (a, c) => {
                        })
                        .Show();

                    RefreshMessages();
                    GoBack();
                } else {
                    var alert = ((LoggedInActivity)Activity).alertDialog = new Android.App.AlertDialog.Builder(Activity)
                        .SetTitle("Error")
                        .SetMessage(resultState.Message)
                        .SetPositiveButton("Ok", (a, c) => {
                        })
                        .Show();
                }

            };

            // Boolean.Parse accepts "true" or "false" in any case and throws FormatException for
            // any other value, including null.
            if(Boolean.Parse(Settings.Instance.HeaderIconsLight)){
                backButton.SetImageResource(Resource.Drawable.back_enabled_light);
                sendButton.SetTextColor(Android.Graphics.Color.White);
            } else {
                backButton.SetImageResource(Resource.Drawable.back_enabled);
                sendButton.SetTextColor(Android.Graphics.Color.Black);
            }

            contactValueTextView = view.FindViewById<TextView>(Resource.Id.contactValueTextView);
            subjectValueTextView = view.FindViewById<TextView>(Resource.Id.subjectValueTextView);
            attachmentValueTextView = view.FindViewById<TextView>(Resource.Id.attachmentValueTextView);

            messageBodyEditText = view.FindViewById<EditText>(Resource.Id.messageBodyEditText);

            // Forces the soft keyboard open each time the body field gains focus.
            messageBodyEditText.FocusChange += (object sender, View.FocusChangeEventArgs e) => {
                if (e.HasFocus) {
                    InputMethodManager imm = (InputMethodManager)Activity.GetSystemService(Android.Content.Context.InputMethodService);
                    imm.ToggleSoftInput(ShowFlags.Forced,HideSoftInputFlags.ImplicitOnly);
                }
            };

            // For a new message, contacts must hold at least one entry. The first entry is shown
            // as "All" and the subject starts unset.
            if(replyMessage == null){
                selectedContact = contacts[0];
                contactValueTextView.Text = "All";
                selectedSubject = null;
                subjectValueTextView.Text = "Select Subject";
            } else {
                // Example: a reply whose From is "Loans", with the pair (42, "Loans") in contacts,
                // selects Key 42. If no name matches, FirstOrDefault yields (0, null) and the
                // label goes blank.
                selectedContact = contacts.Where(c => c.Value == replyMessage.From).FirstOrDefault();
                contactValueTextView.Text = selectedContact.Value;
                // The same "RE: " subject is both stored and shown, so sending a reply needs no
                // subject pick.
                selectedSubject = "RE: " + replyMessage.Subject;
                subjectValueTextView.Text = "RE: " + replyMessage.Subject;
            }

            var chooseContactButton = view.FindViewById<Button>(Resource.Id.chooseContactButton);
            // Both pickers are disabled for replies, which keeps the recipient and subject tied to
            // the message being answered.
            chooseContactButton.Enabled = (replyMessage == null);
            chooseContactButton.Click += (a, c) => {
                ShowChooseContact();
            };

            var chooseSubjectButton = view.FindViewById<Button>(Resource.Id.chooseSubjectButton);
            chooseSubjectButton.Enabled = (replyMessage == null);
            chooseSubjectButton.Click += (a, c) => {
                ShowChooseSubject();
            };

            var attachmentButton = view.FindViewById<Button>(Resource.Id.attachmentButton);

            attachmentButton.Click += async (a, c) => {
                // PickAsync returns null when the user cancels, and in that case nothing happens.
                var file = await Microsoft.Maui.Storage.FilePicker.PickAsync();

                if(file != null)
                {
                    // The file is read and attached only when this clear call returns true. On
                    // false, a dialog that cannot be dismissed by tapping outside is shown
                    // instead.
                    var clear = await Task.Run(() => DataAccess.TransactionManager.SecureMessagesClearAttachments());
                    if(!clear){
                        var alert = ((LoggedInActivity)Activity).alertDialog = new Android.App.AlertDialog.Builder(Activity)
                            .SetTitle("Error")
                            .SetMessage("There was an error clearing attachments. Please try again.")
                            .SetCancelable(false)
                            .SetPositiveButton("Ok", (a, c) => {
                                // Returns only from the button lambda, which just lets the dialog
                                // close.
                                return;
                            })
                            .Show();
                    } else {
                        var inputStream = await file.OpenReadAsync();

                        byte[] bytes;
                        // The whole file is copied into memory and then Base64-encoded, which
                        // grows it by a third. For example, 3,000 bytes become a 4,000-character
                        // string.
                        using (var memoryStream = new MemoryStream())
                        {
                            inputStream.CopyTo(memoryStream);
                            bytes = memoryStream.ToArray();
                        }

                        var base64 = ToBase64String(bytes);

                        // A fresh SecureMessageState is passed here, not the state that Send
                        // builds later.
                        var state = await Task.Run(() => DataAccess.TransactionManager.SecureMessagesAttachFile(new SecureMessageState(), file.FileName, base64));

                        // The label shows the file name only when a state comes back with at least
                        // one EditorFiles entry. Otherwise it keeps its previous text.
                        if(state != null && state.EditorFiles.Count > 0){
                            attachmentValueTextView.Text = file.FileName;
                        }
                    }
                }
            };

            // Dark mode swaps the card background, label colours and chevron icons. Light mode
            // keeps the colours from the layout.
            if(Colors.IsDarkMode){
                view.FindViewById<RelativeLayout>(Resource.Id.layout).SetBackgroundResource(Resource.Drawable.card_grey);

                view.FindViewById<TextView>(Resource.Id.headerTextView1).SetTextColor(Colors.AccountCellTextColor);
                contactValueTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);

                view.FindViewById<TextView>(Resource.Id.headerTextView2).SetTextColor(Colors.AccountCellTextColor);
                subjectValueTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);

                view.FindViewById<TextView>(Resource.Id.headerTextView3).SetTextColor(Colors.AccountCellTextColor);
                attachmentValueTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);

                messageBodyEditText.SetTextColor(Colors.DescriptionSecondaryTextColor);
                messageBodyEditText.SetHintTextColor(Colors.DescriptionSecondaryTextColor);

                view.FindViewById<ImageView>(Resource.Id.chevron1).SetImageResource(Resource.Drawable.chevron_right_dark);
                view.FindViewById<ImageView>(Resource.Id.chevron2).SetImageResource(Resource.Drawable.chevron_right_dark);
                view.FindViewById<ImageView>(Resource.Id.chevron3).SetImageResource(Resource.Drawable.chevron_right_dark);
            }

            return view;
        }

        /// <summary>
        /// Passed to the contact picker as its SelectContact callback, so a pick updates both the
        /// stored pair and the label.
        /// </summary>
        public void SelectContact(KeyValuePair<long, string> contact){
            selectedContact = contact;
            contactValueTextView.Text = contact.Value;
        }

        /// <summary>
        /// Passed to the subject picker as its callback. It accepts any string, and the send
        /// handler checks it later.
        /// </summary>
        public void SelectSubject(string subject){
            selectedSubject = subject;
            subjectValueTextView.Text = subject;
        }

        public void ShowChooseContact()
        {
            // A new picker is created on every call and given the shared contacts list and the
            // current selection.
            chooseContactFragment = new MessagesChooseContactFragment();
            chooseContactFragment.GoBack = HideChooseContact;
            chooseContactFragment.contacts = contacts;
            chooseContactFragment.SelectContact = SelectContact;
            chooseContactFragment.selectedContact = selectedContact;

            var transactionAdd = this.ChildFragmentManager.BeginTransaction();
            ((LoggedInActivity)Activity).BackActions.Add(HideChooseContact);
            // Added over mainView rather than replacing it, so the compose fields keep their state
            // underneath.
            transactionAdd.Add(mainView.Id, chooseContactFragment, "chooseContactFragment");
            transactionAdd.Commit();
        }

        public void HideChooseContact()
        {
            // The null check makes a hide before any show do nothing.
            if(chooseContactFragment != null){
                var transactionRemove = this.ChildFragmentManager.BeginTransaction();
                ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count-1);
                transactionRemove.Remove(chooseContactFragment);
                transactionRemove.Commit();
            }
        }

        public void ShowChooseSubject()
        {
            // Mirrors ShowChooseContact for subjects, passing the current selectedSubject so the
            // picker can mark it.
            chooseSubjectFragment = new MessagesChooseSubjectFragment();
            chooseSubjectFragment.GoBack = HideChooseSubject;
            chooseSubjectFragment.subjects = subjects;
            chooseSubjectFragment.SelectSubject = SelectSubject;
            chooseSubjectFragment.selectedSubject = selectedSubject;

            var transactionAdd = this.ChildFragmentManager.BeginTransaction();
            ((LoggedInActivity)Activity).BackActions.Add(HideChooseSubject);
            transactionAdd.Add(mainView.Id, chooseSubjectFragment, "chooseSubjectFragment");
            transactionAdd.Commit();
        }

        public void HideChooseSubject()
        {
            if(chooseSubjectFragment != null){
                var transactionRemove = this.ChildFragmentManager.BeginTransaction();
                ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count-1);
                transactionRemove.Remove(chooseSubjectFragment);
                transactionRemove.Commit();
            }
        }

        public void ShowRegulationD()
        {
            
        }

        public void HideRegulationD(bool showFromAcct)
        {
           
        }

        public void ShowChooseLoanOption()
        {
            
        }

        public void HideLoanOption()
        {
           
        }

        public void ShowChooseRecurrence()
        {
         
        }

        public void HideRecurrence()
        {
         
        }
    }
}
