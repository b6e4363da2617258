/*
 * Shows an account's statements or notices in one RecyclerView, with a pair of radio buttons to
 * switch between them. A tapped item goes to the ShowStatementPdf or ShowNoticePdf callback set by
 * the host. The host starts the first load by calling LoadStatements or LoadNotices, which also
 * records the account so later radio changes reload the same account. Each load fetches data on a
 * background task, then swaps in a fresh adapter, or shows a message and hides the list when
 * nothing is available. A shared generation counter lets only the most recent load touch the
 * views.
 */
using System;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using DeviceBanking.DTO;
using DataAccess;
using Java.Lang;


namespace AndroidMobileBanking
{
    public class AccountStatementsFragment : Fragment
    {
        Account theAccount { get; set; }

        public Action<Statement> ShowStatementPdf { get; set; }
        public Action<Notice> ShowNoticePdf { get; set; }

        RadioButton statementsRadio { get; set; }
        RadioButton noticesRadio { get; set; }
        ProgressBar progressBar { get; set; }
        RecyclerView recyclerView { get; set; }
        AccountStatementsAdapter statementAdapter { get; set; }
        AccountNoticesAdapter noticesAdapter { get; set; }
        TextView messageTextView { get; set; }
        /// <summary>
        /// Each load increments this and keeps its own copy. After its await, a load whose copy no
        /// longer matches has been overtaken by a newer one and drops its result.
        /// </summary>
        int loadGeneration;

        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.AccountStatements, container, false);
            view.SetBackgroundColor(Colors.ScreenBackgroundColor);

            RadioGroup statementsSelectorRadioGroup = view.FindViewById<RadioGroup>(Resource.Id.statementsSelectorRadioGroup);
            // The handler reads statementsRadio, which is assigned just below; this works because
            // the event only fires after OnCreateView has returned. It reloads theAccount, so it
            // relies on an earlier load having set that field.
            statementsSelectorRadioGroup.CheckedChange += (sender, e) => {
                if (statementsRadio.Checked)
                {
                    LoadStatements(theAccount);
                } else {
                    LoadNotices(theAccount);
                }
            };

            statementsRadio = view.FindViewById<RadioButton>(Resource.Id.statementsRadio);
            statementsRadio.SetTextColor(Colors.BlackWhiteTextColor);

            noticesRadio = view.FindViewById<RadioButton>(Resource.Id.noticesRadio);
            noticesRadio.SetTextColor(Colors.BlackWhiteTextColor);

            if (Colors.IsDarkMode)
            {
                statementsRadio.ButtonTintList = Colors.DarkModeTintList;
                noticesRadio.ButtonTintList = Colors.DarkModeTintList;
            }

            progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);

            recyclerView = view.FindViewById<RecyclerView>(Resource.Id.pdfList);
            recyclerView.HasFixedSize = true;

            recyclerView.AddItemDecoration(new DividerItemDecoration(recyclerView.Context, (int)RecyclerView.Vertical));

            messageTextView = view.FindViewById<TextView>(Resource.Id.messageTextView);
            messageTextView.SetTextColor(Colors.AccountCellTextColor);

            return view;
        }

        void onItemSelected(Statement? statementItem, Notice? noticeItem)
        {
            // The radio state, not which argument is non-null, decides which callback runs; the
            // statements adapter passes a null notice.
            if (statementsRadio.Checked)
            {
                ShowStatementPdf((Statement)statementItem);
            } else {
                ShowNoticePdf((Notice)noticeItem);
            }
        }

        public async void LoadStatements(Account account)
        {
            theAccount = account;
            // For example, statements load as generation 1, and the user switches to notices
            // (generation 2) before the fetch returns. Generation 1 then sees 1 != 2 and returns,
            // leaving the views to the notices load.
            int generation = ++loadGeneration;

            progressBar.Visibility = Android.Views.ViewStates.Visible;
            StatementList statementList = null;
            messageTextView.Text = "";

            if (account.SupportsStatements)
            {
                // GetStatements runs on a background thread; the code after the await continues on
                // the calling context and updates the views.
                await System.Threading.Tasks.Task.Run(() => statementList = TransactionManager.GetStatements(account.ID));
                if (generation != loadGeneration)
                    return;

                // There are three outcomes. A list with no statements shows the server's Message,
                // a non-empty list gets a new adapter, and a null result shows a fixed message.
                if (statementList != null && statementList.Statements.Count == 0)
                {
                    messageTextView.Text = statementList.Message;
                } else if (statementList != null) { 
                    statementAdapter = new AccountStatementsAdapter(statementList.Statements, onItemSelected, null);
                    recyclerView.SetAdapter(statementAdapter);

                    // A new LinearLayoutManager is attached on every successful load.
                    recyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
                    statementAdapter.NotifyDataSetChanged();

                    recyclerView.Visibility = Android.Views.ViewStates.Visible;
                } else {
                    messageTextView.Text = "No available statements.";
                }
            } else {
                messageTextView.Text = "Account doesn't support statements.";
            }

            //show empty message if needed
            if (string.IsNullOrEmpty(messageTextView.Text))
            {
				recyclerView.Visibility = Android.Views.ViewStates.Visible;
            } else {
                // Any message text, whether from the server or fixed, hides the list so only the
                // message shows.
                recyclerView.Visibility = Android.Views.ViewStates.Gone;
            }
                

			// The progress bar is hidden only by a load that is still the latest; an overtaken
			// load has already returned and leaves this to the newer one.
			progressBar.Visibility = Android.Views.ViewStates.Gone;
        }

        public async void LoadNotices(Account account)
        {
            theAccount = account;
            int generation = ++loadGeneration;

            progressBar.Visibility = Android.Views.ViewStates.Visible;
            System.Collections.Generic.List<Notice> notices = null;
            messageTextView.Text = "";

            // Unlike statements, notices are fetched without checking a support flag on the
            // account.
            await System.Threading.Tasks.Task.Run(() => notices = TransactionManager.GetNotices(account.ID));
            if (generation != loadGeneration)
                return;

            // A null result and an empty list both end with the same fixed message.
            if (notices != null && notices.Count > 0)
            {
                noticesAdapter = new AccountNoticesAdapter(notices, onItemSelected);
                recyclerView.SetAdapter(noticesAdapter);

                recyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
                noticesAdapter.NotifyDataSetChanged();

                recyclerView.Visibility = Android.Views.ViewStates.Visible;
            } else {
                messageTextView.Text = "No available notices.";
            }

            //show empty message if needed
            if (string.IsNullOrEmpty(messageTextView.Text))
            {
                recyclerView.Visibility = Android.Views.ViewStates.Visible;
            } else {
                recyclerView.Visibility = Android.Views.ViewStates.Gone;
            }

            progressBar.Visibility = Android.Views.ViewStates.Gone;
        }
    }
}
