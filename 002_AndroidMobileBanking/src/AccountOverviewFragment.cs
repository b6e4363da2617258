/*
 * Shows one account's history screen: a themed header with balance, a sortable and filterable list
 * of transactions, and a bottom tab bar that switches to statements, summary or glossary child
 * fragments. OnCreateView builds and themes the views, finds the three child fragments in the
 * layout, then calls LoadAccount. LoadAccount loads the available history cycles, picks a default
 * cycle for the account type and passes it to LoadTransactions. LoadTransactions fills the shared
 * grids field and flattens it into adapter rows, which ReverseGrids and OrderClick later flip in
 * place. Overlays (filter, details, PDF, challenge) are added over mainView. Each Show pushes a
 * hide callback onto the activity's BackActions and each Hide pops the last entry, so overlays
 * must close in the reverse order they opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using DeviceBanking.DTO;
using DataAccess;
using Java.Nio;

namespace AndroidMobileBanking
{
    public class AccountOverviewFragment : Fragment
    {
        /// <summary>
        /// Callback for leaving this screen; OnCreateView hands it to the host activity and the
        /// header back button invokes it.
        /// </summary>
        public Action GoBack { get; set; }
        /// <summary>
        /// Account being shown; it must be set before the view is created, because LoadAccount
        /// reads its Display, RealTimeBal, ID and Type.
        /// </summary>
        public Account account { get; set; }
        private TextView headerTextView { get; set; }
        private TextView subHeaderTextView { get; set; }
        private ImageButton orderButton { get; set; }
        private ImageButton filterButton { get; set; }
        /// <summary>
        /// Drawable resource ids for the sort button, taken from the light or dark icon set in
        /// OnCreateView and reused each time the order toggles.
        /// </summary>
        private int ascendingDrawable { get; set; }
        private int descendingDrawable { get; set; }
        private TextView balanceTextView { get; set; }
        private TextView noHistoryTextView { get; set; }
        private ProgressBar progressBar { get; set; }
        private RecyclerView recyclerView { get; set; }
        private AccountHistoryAdapter adapter { get; set; }
        /// <summary>
        /// History cycles available for the account, loaded by LoadAccount; FilterClick does
        /// nothing until this and selectedCycle are set.
        /// </summary>
        private List<AvailHstCycleItem> cycles { get; set; }
        /// <summary>
        /// Cycle currently shown, rebuilt on every LoadTransactions call; a key of 0 means a custom
        /// search.
        /// </summary>
        private AvailHstCycleItem selectedCycle { get; set; }
        private View overviewLine { get; set; }
        private View statementsLine { get; set; }
        private View detailsLine { get; set; }
        private View glossaryLine { get; set; }
        private ImageButton overviewButton { get; set; }
        private ImageButton statementsButton { get; set; }
        private ImageButton detailsButton { get; set; }
        private ImageButton glossaryButton { get; set; }
        private View mainView { get; set; }
        private RelativeLayout headerLayout { get; set; }

        /// <summary>
        /// Grids from the last history fetch. ReverseGrids reverses this list and each grid's
        /// Transactions in place, so its order always matches what the list shows, and a second
        /// reversal restores the fetched order.
        /// </summary>
        private List<AccountHistoryGrid> grids = new List<AccountHistoryGrid>();
        private LinearLayout bottomButtons { get; set; }
        AccountHistoryDetailsTransactionFragment historyDetailsTransactionFragment { get; set; }
        AccountHistoryDetailsFragment historyDetailsFragment { get; set; }
        AccountStatementsFragment statementsFragment { get; set; }
        AccountSummaryFragment summaryFragment { get; set; }
        AccountGlossaryFragment glossaryFragment { get; set; }
        AccountStatementsPdfFragment pdfFragment { get; set; }
        AccountFilterFragment filterFragment { get; set; }
        ChallengeFragment challengeFragment { get; set; }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Inflates and themes the screen, wires every click handler, hides the statements, summary
        /// and glossary children and starts loading the account.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            (Activity as LoggedInActivity).GoBackToAccountListFromAccountOverview = GoBack;
            (Activity as LoggedInActivity).currentFragment = this;

            View view = inflater.Inflate(Resource.Layout.fragment_accountoverview, container, false);
            view.SetBackgroundColor(Colors.ScreenBackgroundColor);
            mainView = view;
            headerLayout = view.FindViewById<RelativeLayout>(Resource.Id.transSampleSearchHeaderLayout);
            headerLayout.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
            var headerBackButton = view.FindViewById<ImageButton>(Resource.Id.headerBackButton);
            headerBackButton.Click += (a, e) => {
                GoBack();
            };
            headerTextView = view.FindViewById<TextView>(Resource.Id.headerTextView);
            headerTextView.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));

            var headerMenuButton = view.FindViewById<ImageButton>(Resource.Id.headerMenuButton);
            headerMenuButton.Click += (a, e) => {
                (Activity as LoggedInActivity).ShowMenu();
            };

            // bool.Parse accepts only "true" or "false" in any letter case, so HeaderIconsLight
            // must hold one of these. The light/dark block below sets the menu icon again either
            // way.
            if (!bool.Parse(Settings.Instance.HeaderIconsLight))
            {
                headerMenuButton.SetImageResource(Resource.Drawable.hamburger_icon_black);
            }

            var subHeaderLayout = view.FindViewById<RelativeLayout>(Resource.Id.subHeaderLayout);
            subHeaderLayout.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
            orderButton = view.FindViewById<ImageButton>(Resource.Id.orderButton);
            // Tag records the sort state: 0 for ascending and 1 for descending. OrderClick reads
            // it, and LoadTransactions resets it from the HistoryAscending setting.
            orderButton.Tag = 0;
            orderButton.Click += (a, e) => {
                OrderClick();
            };
            subHeaderTextView = view.FindViewById<TextView>(Resource.Id.subHeaderTextView);
            subHeaderTextView.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
            // Tapping the cycle title opens the same filter as the search button.
            subHeaderTextView.Click += (a, e) => {
                FilterClick();
            };
            filterButton = view.FindViewById<ImageButton>(Resource.Id.filterButton);
            filterButton.Click += (a, e) => {
                FilterClick();
            };
            balanceTextView = view.FindViewById<TextView>(Resource.Id.balanceTextView);
            balanceTextView.SetTextColor(Colors.CurrencyTextColor);
            var availableTextView = view.FindViewById<TextView>(Resource.Id.availableTextView);
            
            availableTextView.Text = Settings.Instance.RealTimeBalanceName;
            noHistoryTextView = view.FindViewById<TextView>(Resource.Id.noHistoryTextView);
            noHistoryTextView.SetTextColor(Colors.TextOnBackgroundColor);
            var noteTextView = view.FindViewById<TextView>(Resource.Id.noteTextView);
            noteTextView.SetTextColor(Colors.TextOnBackgroundColor);
            // Picks light or dark header icons. The sort drawables stored here are the pair that
            // OrderClick and LoadTransactions switch between later.
            if (bool.Parse(Settings.Instance.HeaderIconsLight))
            {
                headerBackButton.SetImageResource(Resource.Drawable.ic_arrow_back_light);
                headerMenuButton.SetImageResource(Resource.Drawable.hamburger_icon_white);
                ascendingDrawable = Resource.Drawable.if_sort_numeric_down_182272__1_white;
                descendingDrawable = Resource.Drawable.if_sort_numeric_down_182272__2_white;
                orderButton.SetImageResource(ascendingDrawable);
                //Launch image search
                filterButton.SetImageResource(Resource.Drawable.outline_search_white_24);
            }
            else
            {
                headerBackButton.SetImageResource(Resource.Drawable.ic_arrow_back_dark);
                headerMenuButton.SetImageResource(Resource.Drawable.hamburger_icon_black);
                ascendingDrawable = Resource.Drawable.if_sort_numeric_down_182272__1;
                descendingDrawable = Resource.Drawable.if_sort_numeric_down_182272__2;
                orderButton.SetImageResource(ascendingDrawable);
                //Launch image search
                filterButton.SetImageResource(Resource.Drawable.outline_search_black_24);
            }
            progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);
            recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);
            // HasFixedSize tells RecyclerView that changes to its items do not change its own
            // size, so it can skip some layout passes.
            recyclerView.HasFixedSize = true;
            recyclerView.AddItemDecoration(new DividerItemDecoration(recyclerView.Context, DividerItemDecoration.Vertical));
            if (Colors.IsDarkMode == true)
            {
                recyclerView.SetBackgroundColor(Colors.CellBackgroundColor);
            }

            bottomButtons = (LinearLayout)view.FindViewById<LinearLayout>(Resource.Id.buttonsLayout);
            bottomButtons.SetBackgroundColor(Colors.CellBackgroundColor);
            overviewLine = view.FindViewById<View>(Resource.Id.overviewUnderline);
            statementsLine = view.FindViewById<View>(Resource.Id.statementsUnderline);
            detailsLine = view.FindViewById<View>(Resource.Id.detailsUnderline);
            glossaryLine = view.FindViewById<View>(Resource.Id.glossaryUnderline);

            overviewButton = view.FindViewById<ImageButton>(Resource.Id.overviewButton);
            overviewButton.Click += (a, e) => {
                OverviewClick();
            };
            statementsButton = view.FindViewById<ImageButton>(Resource.Id.statementsButton);
            statementsButton.Click += (a, e) => {
                StatementsClick();
            };
            // Invisible rather than Gone keeps the button's slot, so the other tab buttons do not
            // shift position.
            if (!Permissions.HasStatementsPermission())
                statementsButton.Visibility = ViewStates.Invisible;
            detailsButton = view.FindViewById<ImageButton>(Resource.Id.detailsButton);
            detailsButton.Click += (a, e) => {
                SummaryClick();
            };
            glossaryButton = view.FindViewById<ImageButton>(Resource.Id.glossaryButton);
            glossaryButton.Click += (a, e) => {
                GlossaryClick();
            };

            if (Colors.IsDarkMode == true)
            {
                overviewButton.SetImageResource(Resource.Drawable.ic_activity_white);
                statementsButton.SetImageResource(Resource.Drawable.if_paper_122513_white);
                detailsButton.SetImageResource(Resource.Drawable.ic_description_white);
                glossaryButton.SetImageResource(Resource.Drawable.ic_footprint_white);
            }

            // The four underlines mark the active tab; only the overview line starts out visible.
            overviewLine.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
            statementsLine.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
            statementsLine.Visibility = ViewStates.Invisible;
            detailsLine.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
            detailsLine.Visibility = ViewStates.Invisible;
            glossaryLine.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
            glossaryLine.Visibility = ViewStates.Invisible;
            // The statements, summary and glossary screens are child fragments declared in the
            // layout, so they are looked up here rather than created, and are later toggled with
            // Show and Hide. Statements also receives the PDF callbacks, so choosing a statement
            // or notice opens a PDF overlay from this fragment.
            statementsFragment = (AccountStatementsFragment)ChildFragmentManager.FindFragmentById(Resource.Id.statementsFragment);
            statementsFragment.ShowStatementPdf = ShowStatementPdf;
            statementsFragment.ShowNoticePdf = ShowNoticePdf;
            HideStatements();
            summaryFragment = (AccountSummaryFragment)ChildFragmentManager.FindFragmentById(Resource.Id.summaryFragment);
            HideSummary();
            glossaryFragment = (AccountGlossaryFragment)ChildFragmentManager.FindFragmentById(Resource.Id.glossaryFragment);
            HideGlossary();
            LoadAccount();

			return view;
        }

        /// <summary>
        /// Resets the tabs, fills in the header and balance, clears the list, loads the cycles on a
        /// worker thread, then picks the default cycle for the account type and loads its
        /// transactions. As an async void method, callers cannot await it. The code after the await
        /// resumes on the UI thread, which the view updates below depend on.
        /// </summary>
        public async void LoadAccount()
        {
            HideStatements();
            HideSummary();
            HideGlossary();
            headerTextView.Text = account.Display;
            // Format "C" uses the current culture's currency symbol and decimals; for example,
            // 1234.5 becomes $1,234.50 under en-US.
            balanceTextView.Text = account.RealTimeBal.ToString("C");
            progressBar.Visibility = ViewStates.Visible;
            // An empty adapter is installed first so no earlier rows stay visible while the cycles
            // load.
            adapter = new AccountHistoryAdapter(new List<HistoryItem>(), onItemSelected);
            recyclerView.SetAdapter(adapter);
            recyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            adapter.NotifyDataSetChanged();

            // Runs off the UI thread; the lambda assigns the cycles field as a side effect.
            await Task.Run(() => cycles = AccountManager.GetAvailHstCycles(account.ID));
            progressBar.Visibility = ViewStates.Gone;
            var settings = new HistorySearchSettings();
            // TryParse writes 0 to cycleInt when the setting is missing or invalid, so such a
            // setting selects cycle 0 (Custom Search). Only a setting of "-1" falls through to the
            // first available cycle. For example, "3" gives Last 7 Days and "abc" gives Custom
            // Search.
            int cycleInt = -1;
            switch (account.Type)
            {
                case AcctType.Demand:
                    Int32.TryParse(Settings.Instance.DefaultHistoryCycleDDA, out cycleInt);
                    if (cycleInt != -1)
                    {
                        settings.SelectedView = (HistoryCycle)cycleInt;
                    }
                    else
                    {
                        // The fallback branches and the default case read cycles[0], so they
                        // require at least one available cycle.
                        settings.SelectedView = (HistoryCycle)cycles[0].Key;

                    }
                    break;
                case AcctType.Savings:
                    Int32.TryParse(Settings.Instance.DefaultHistoryCycleSAV, out cycleInt);
                    if (cycleInt != -1)
                    {
                        settings.SelectedView = (HistoryCycle)cycleInt;
                    }
                    else
                    {
                        settings.SelectedView = (HistoryCycle)cycles[0].Key;
                    }
                    break;
                case AcctType.Loans:
                    Int32.TryParse(Settings.Instance.DefaultHistoryCycleLNS, out cycleInt);
                    if (cycleInt != -1)
                    {
                        settings.SelectedView = (HistoryCycle)cycleInt;
                    }
                    else
                    {
                        settings.SelectedView = (HistoryCycle)cycles[0].Key;

                    }
                    break;
                case AcctType.Certificates:
                    Int32.TryParse(Settings.Instance.DefaultHistoryCycleCD, out cycleInt);
                    if (cycleInt != -1)
                    {
                        settings.SelectedView = (HistoryCycle)cycleInt;
                    }
                    else
                    {
                        settings.SelectedView = (HistoryCycle)cycles[0].Key;
                    }
                    break;
                default:
                    settings.SelectedView = (HistoryCycle)cycles[0].Key;
                    break;
            }



            // A null search term means no text filtering.
            LoadTransactions(settings, null);
        }

        /// <summary>
        /// Settings and search term from the last load, kept so ReverseGrids rebuilds the rows with
        /// the same balance and text filtering.
        /// </summary>
        private HistorySearchSettings theSettings { get; set; }
        private string theSearchTerm { get; set;}
        /// <summary>
        /// Fetches the grids for the chosen cycle and flattens them into one title row per grid
        /// followed by its matching transactions. It then shows either the list or the no-history
        /// message and applies the saved sort order. The filter fragment also calls this, so
        /// applying a filter replaces the whole list.
        /// </summary>
        public async void LoadTransactions(HistorySearchSettings settings, string searchTerm)
        {
            theSettings = settings;
            theSearchTerm = searchTerm;
            // selectedCycle is rebuilt from the view number and HistoryCycleTitle rather than
            // looked up in the loaded cycles.
            AccountHistCycle histCycle = new AccountHistCycle((int)settings.SelectedView, HistoryCycleTitle((int)settings.SelectedView));
            var cycle = new AvailHstCycleItem(histCycle);
            selectedCycle = cycle;
            subHeaderTextView.Text = HistoryCycleTitle((int)settings.SelectedView);
            selectedCycle = cycle;
            subHeaderTextView.Text = cycle.Title;
            progressBar.Visibility = ViewStates.Visible;
            // The lambda replaces the shared grids field, which ReverseGrids later reverses in
            // place.
            await Task.Run(() => grids = TransactionManager.GetAccountHistoryGrids(account.ID, settings));

            List<HistoryItem> items = new List<HistoryItem>();

            foreach (var grid in grids)
            {
                // Each grid begins with a title row; an empty title is shown as "Transactions".
                items.Add(
                    new HistoryItem()
                    {
                        IsTitle = true,
                        ShowDate = false,
                        ShowBalanceInfo = false,
                        Description = grid.Title == "" ? "Transactions" : grid.Title
                    }
                );

                foreach (var hist in grid.Transactions)
                {
                    var showBalInfo = grid.ShowBalanceInfo;
                    // Balance info is hidden for Custom Search (view 0) and for any non-blank
                    // search term; otherwise the grid's own ShowBalanceInfo applies.
                    if (settings.SelectedView == 0 || !string.IsNullOrWhiteSpace(searchTerm))
                    {
                        showBalInfo = false;
                    }
                    var item = new HistoryItem(hist)
                    {
                        ShowDate = grid.ShowDates,
                        ShowBalanceInfo = showBalInfo
                    };

                    // Rows in grids whose title contains "debit", in any case, get TranDate reset
                    // to default(DateTime), which is January 1 of year 1.
                    if (grid.Title.ToLower().Contains("debit"))
                    {
                        DateTime newDate = new DateTime();
                        item.TranDate = newDate;
                    }

                    // Case-insensitive substring match against any of the three description lines.
                    // A null line yields null, which '== true' treats as no match. A blank term
                    // keeps every row.
                    if (string.IsNullOrWhiteSpace(searchTerm) || item.Description?.ToLower().Contains(searchTerm.ToLower()) == true || item.DescriptionLine2?.ToLower().Contains(searchTerm.ToLower()) == true || item.DescriptionLine3?.ToLower().Contains(searchTerm.ToLower()) == true)
                    {
                        items.Add(item);
                    }
                }
            }

            adapter = new AccountHistoryAdapter(items, onItemSelected);
            recyclerView.SetAdapter(adapter);
            

            adapter.NotifyDataSetChanged();
            // Title rows are added without filtering, so items is empty only when no grids came
            // back; a search with no matches still shows the grid headings.
            if (items == null || items.Count == 0)
            {
                recyclerView.Visibility = ViewStates.Gone;
                noHistoryTextView.Visibility = ViewStates.Visible;
            }
            else
            {
                recyclerView.Visibility = ViewStates.Visible;
                noHistoryTextView.Visibility = ViewStates.Gone;
            }
            // Rows are built in fetched order, which counts as ascending. When the saved setting
            // is descending, the grids are reversed once and the adapter's rows replaced.
            if (bool.Parse(Settings.Instance.HistoryAscending))
            {
                orderButton.Tag = 0;
                orderButton.SetImageResource(ascendingDrawable);

            }
            else
            {
                orderButton.Tag = 1;
                orderButton.SetImageResource(descendingDrawable);
                adapter.items = ReverseGrids();
                adapter.NotifyDataSetChanged();
            }
            progressBar.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Acts only when rows exist. It flips the Tag and icon and saves the new direction as the
        /// string "true" or "false" that LoadTransactions later parses. It then rebuilds the rows
        /// by reversing the current order. For example, Tag 0 with rows A,B,C becomes Tag 1 showing
        /// C,B,A, and a second tap restores A,B,C.
        /// </summary>
        public void OrderClick()
        {
            if (adapter.items != null && adapter.items.Count > 0)
            {
                if ((int)orderButton.Tag == 0)
                {
                    orderButton.Tag = 1;
                    orderButton.SetImageResource(descendingDrawable);
                    Settings.Instance.HistoryAscending = "false";
                }
                else
                {
                    orderButton.Tag = 0;
                    orderButton.SetImageResource(ascendingDrawable);
                    Settings.Instance.HistoryAscending = "true";
                }
                adapter.items = ReverseGrids();
                adapter.NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Reverses the grid order and each grid's transactions in place, then rebuilds the rows
        /// with the same rules as LoadTransactions, using the stored settings and search term.
        /// Title rows stay at the head of their grid. Because it changes grids itself, each call
        /// flips the order of the previous call. The row-building rules here must stay in step with
        /// those in LoadTransactions.
        /// </summary>
        public List<HistoryItem> ReverseGrids()
        {
            List<HistoryItem> returnList = new List<HistoryItem>();
            
            grids.Reverse();
            foreach (var grid in grids)
            {
                grid.Transactions.Reverse();
                returnList.Add(
                    new HistoryItem()
                    {
                        IsTitle = true,
                        ShowDate = false,
                        ShowBalanceInfo = false,
                        Description = grid.Title == "" ? "Transactions" : grid.Title
                    }
                );
                foreach (var hist in grid.Transactions)
                {
                    var showBalInfo = grid.ShowBalanceInfo;
                    // theSettings is set by then, because rows to reverse only exist after
                    // LoadTransactions has run.
                    if (theSettings.SelectedView == 0 || !string.IsNullOrWhiteSpace(theSearchTerm))
                    {
                        showBalInfo = false;
                    }
                    var item = new HistoryItem(hist)
                    {
                        ShowDate = grid.ShowDates,
                        ShowBalanceInfo = showBalInfo
                    };

                    if (grid.Title.ToLower().Contains("debit"))
                    {
                        DateTime newDate = new DateTime();
                        item.TranDate = newDate;
                    }
                    
                    if (string.IsNullOrWhiteSpace(theSearchTerm) || item.Description?.ToLower().Contains(theSearchTerm.ToLower()) == true || item.DescriptionLine2?.ToLower().Contains(theSearchTerm.ToLower()) == true || item.DescriptionLine3?.ToLower().Contains(theSearchTerm.ToLower()) == true)
                    {
                        returnList.Add(item);
                    }
                }
            }

            return returnList;
        }

        /// <summary>
        /// Ignores taps until LoadAccount has loaded the cycles and a first LoadTransactions has
        /// set selectedCycle.
        /// </summary>
        public void FilterClick()
        {
            if (cycles != null && selectedCycle != null)
            {
                ShowFilter();
            }
        }

        /// <summary>
        /// Finds the tapped row by its position in the current adapter and applies the same rules
        /// as onItemSelected.
        /// </summary>
        private void Adapter_ItemClick(object sender, int e)
        {
            var adpt = (AccountHistoryAdapter)recyclerView.GetAdapter();
            var historyItem = adpt.items[e];
            if (!historyItem.IsTitle && !historyItem.Description.ToLower().Contains("interest rate"))
            {
                if (bool.Parse(Settings.Instance.ViewDepositImageCheck))
                {
                    ShowHistoryTransactionDetails(historyItem);
                }
                else
                {
                    ShowHistoryDetails(historyItem);
                }
            }
        }

        /// <summary>
        /// Title rows and rows whose description mentions "interest rate" open nothing. Other rows
        /// open the transaction-details overlay when ViewDepositImageCheck is true, and the plain
        /// details overlay otherwise.
        /// </summary>
        void onItemSelected(HistoryItem item)
        {
            if (!item.IsTitle && !item.Description.ToLower().Contains("interest rate"))
            {
                if (bool.Parse(Settings.Instance.ViewDepositImageCheck))
                {
                    ShowHistoryTransactionDetails(item);
                }
                else
                {
                    ShowHistoryDetails(item);
                }
            }
        }

        /// <summary>
        /// Adds a new filter overlay over mainView and passes it the cycles and LoadTransactions,
        /// so applying a filter reloads this list. For a custom search (key 0), the first available
        /// cycle is preselected instead, which needs cycles to be non-empty.
        /// </summary>
        public void ShowFilter()
        {
            filterFragment = new AccountFilterFragment();
            filterFragment.GoBack = HideFilter;
            filterFragment.LoadTransactions = LoadTransactions;
            filterFragment.cycles = cycles;
            if (selectedCycle.Key == 0)
            {
                filterFragment.selectedCycle = cycles[0];
            }
            else
            {
                filterFragment.selectedCycle = selectedCycle;
            }

            FragmentTransaction transaction = this.ChildFragmentManager.BeginTransaction();
            (this.Activity as LoggedInActivity).BackActions.Add(HideFilter);
            transaction.Add(mainView.Id, filterFragment, "filterFragment");
            transaction.Commit();
        }

        /// <summary>
        /// Removes the filter overlay and pops the last back action.
        /// </summary>
        public void HideFilter()
        {
            if (filterFragment != null)
            {
                FragmentTransaction transaction = this.ChildFragmentManager.BeginTransaction();
                (this.Activity as LoggedInActivity).BackActions.RemoveAt((this.Activity as LoggedInActivity).BackActions.Count - 1);
                transaction.Remove(filterFragment);
                transaction.Commit();
            }
        }

        /// <summary>
        /// Hides the bottom tab bar while the details overlay covers the screen; HideHistoryDetails
        /// shows it again.
        /// </summary>
        public void ShowHistoryDetails(HistoryItem item)
        {
            bottomButtons.Visibility = ViewStates.Gone;
            historyDetailsFragment = new AccountHistoryDetailsFragment();
            historyDetailsFragment.GoBack = HideHistoryDetails;
            historyDetailsFragment.historyItem = item;

            FragmentTransaction transaction = this.ChildFragmentManager.BeginTransaction();
            (this.Activity as LoggedInActivity).BackActions.Add(HideHistoryDetails);
            transaction.Add(mainView.Id, historyDetailsFragment, "historyDetails");
            transaction.Commit();
        }
        /// <summary>
        /// Same flow as ShowHistoryDetails, but for the transaction-details overlay; both overlays
        /// use the tag "historyDetails".
        /// </summary>
        public void ShowHistoryTransactionDetails(HistoryItem item)
        {
            bottomButtons.Visibility = ViewStates.Gone;
            historyDetailsTransactionFragment = new AccountHistoryDetailsTransactionFragment();
            historyDetailsTransactionFragment.GoBack = HideHistoryDetailsTransactions;
            historyDetailsTransactionFragment.historyItem = item;

            FragmentTransaction transaction = this.ChildFragmentManager.BeginTransaction();
            (this.Activity as LoggedInActivity).BackActions.Add(HideHistoryDetailsTransactions);
            transaction.Add(mainView.Id, historyDetailsTransactionFragment, "historyDetails");
            transaction.Commit();
        }
        /// <summary>
        /// Restores the tab bar even when no overlay exists, then removes the overlay and pops the
        /// last back action.
        /// </summary>
        public void HideHistoryDetails()
        {
            bottomButtons.Visibility = ViewStates.Visible;
            if (historyDetailsFragment != null)
            {
                FragmentTransaction transaction = this.ChildFragmentManager.BeginTransaction();
                (this.Activity as LoggedInActivity).BackActions.RemoveAt((this.Activity as LoggedInActivity).BackActions.Count - 1);
                transaction.Remove(historyDetailsFragment);
                transaction.Commit();
            }
        }
        public void HideHistoryDetailsTransactions()
        {
            bottomButtons.Visibility = ViewStates.Visible;
            if (historyDetailsTransactionFragment != null)
            {
                FragmentTransaction transaction = this.ChildFragmentManager.BeginTransaction();
                (this.Activity as LoggedInActivity).BackActions.RemoveAt((this.Activity as LoggedInActivity).BackActions.Count - 1);
                transaction.Remove(historyDetailsTransactionFragment);
                transaction.Commit();
            }
        }


        /// <summary>
        /// Shows the glossary only when it is hidden; no data is loaded for it.
        /// </summary>
        public void ShowGlossary()
        {
            if (glossaryFragment.IsHidden)
            {
                FragmentTransaction transaction = this.ChildFragmentManager.BeginTransaction();
                transaction.Show(glossaryFragment);
                transaction.Commit();
            }
        }

        /// <summary>
        /// Hiding keeps the child fragment and its state; the null check skips this when the layout
        /// child was not found.
        /// </summary>
        public void HideGlossary()
        {
            if (glossaryFragment != null)
            {
                FragmentTransaction transaction = this.ChildFragmentManager.BeginTransaction();
                transaction.Hide(glossaryFragment);
                transaction.Commit();
            }
        }

        /// <summary>
        /// Loads the summary for the current account only when switching to it, so tapping the
        /// active tab does not reload it.
        /// </summary>
        public void ShowSummary()
        {
            if (summaryFragment.IsHidden)
            {
                summaryFragment.LoadSummary(account);
                FragmentTransaction transaction = this.ChildFragmentManager.BeginTransaction();
                transaction.Show(summaryFragment);
                transaction.Commit();
            }
        }

        public void HideSummary()
        {
            if (summaryFragment != null)
            {
                FragmentTransaction transaction = this.ChildFragmentManager.BeginTransaction();
                transaction.Hide(summaryFragment);
                transaction.Commit();
            }
        }

        /// <summary>
        /// Loads statements for the current account only when switching to them, so tapping the
        /// active tab does not reload them.
        /// </summary>
        public void ShowStatements()
        {
            if (statementsFragment.IsHidden)
            {
                statementsFragment.LoadStatements(account);
                FragmentTransaction transaction = this.ChildFragmentManager.BeginTransaction();
                transaction.Show(statementsFragment);
                transaction.Commit();
            }
        }

        public void HideStatements()
        {
            if (statementsFragment != null)
            {
                FragmentTransaction transaction = this.ChildFragmentManager.BeginTransaction();
                transaction.Hide(statementsFragment);
                transaction.Commit();
            }
        }

        /// <summary>
        /// Adds a challenge overlay with HideChallengeFragment as its back action; unlike
        /// StatementsClick, it loads no inputs into it.
        /// </summary>
        public void ShowChallenegeFragment()
        {
            challengeFragment = new ChallengeFragment();

            FragmentTransaction transaction = this.ChildFragmentManager.BeginTransaction();
            (this.Activity as LoggedInActivity).BackActions.Add(HideChallengeFragment);
            transaction.Add(mainView.Id, challengeFragment, "challengeFragment");
            transaction.Commit();
        }

        public void HideChallengeFragment()
        {
            if (challengeFragment != null)
            {
                FragmentTransaction transaction = this.ChildFragmentManager.BeginTransaction();
                (this.Activity as LoggedInActivity).BackActions.RemoveAt((this.Activity as LoggedInActivity).BackActions.Count - 1);
                transaction.Remove(challengeFragment);
                transaction.Commit();
            }
        }

        /// <summary>
        /// The history list always sits underneath, so selecting overview only moves the underline
        /// and hides the other three children.
        /// </summary>
        public void OverviewClick()
        {
            overviewLine.Visibility = ViewStates.Visible;
            statementsLine.Visibility = ViewStates.Invisible;
            detailsLine.Visibility = ViewStates.Invisible;
            glossaryLine.Visibility = ViewStates.Invisible;
            HideStatements();
            HideSummary();
            HideGlossary();
        }

        /// <summary>
        /// Asks, off the UI thread, whether the statements screen needs a multi-key challenge. If
        /// it does, a challenge overlay is shown. On success the overlay is removed and this method
        /// runs again, so the statements tab opens only when the fetch returns null or an empty
        /// list.
        /// </summary>
        public async void StatementsClick()
        {
            progressBar.Visibility = ViewStates.Visible;
            var challenges = await Task.Run(() => TransactionManager.GetMultiKeyChallengeForScreen(Screen.Statements));

            if (challenges != null && challenges.Count > 0)
            {
                challengeFragment = new ChallengeFragment();
                FragmentTransaction ft1 = this.ChildFragmentManager.BeginTransaction();
                (this.Activity as LoggedInActivity).BackActions.Add(delegate {
                    FragmentTransaction ft = this.ChildFragmentManager.BeginTransaction();
                    ft.Remove(challengeFragment);
                    ft.Commit();
                });
                ft1.Add(mainView.Id, challengeFragment, "challengeFragment");
                // CommitNow runs the transaction synchronously, so the fragment is attached before
                // LoadMultiKeyInputs and ProcessInputs are called on it.
                ft1.CommitNow();
                challengeFragment.SuccessGoToScreen = delegate
                {
                    FragmentTransaction ft = this.ChildFragmentManager.BeginTransaction();
                    (this.Activity as LoggedInActivity).BackActions.RemoveAt((this.Activity as LoggedInActivity).BackActions.Count - 1);
                    ft.Remove(challengeFragment);
                    ft.Commit();
                    StatementsClick();
                };
                challengeFragment.LoadMultiKeyInputs(challenges);
                challengeFragment.ProcessInputs();
                progressBar.Visibility = ViewStates.Gone;
            }
            else
            {
                progressBar.Visibility = ViewStates.Gone;
                overviewLine.Visibility = ViewStates.Invisible;
                statementsLine.Visibility = ViewStates.Visible;
                detailsLine.Visibility = ViewStates.Invisible;
                glossaryLine.Visibility = ViewStates.Invisible;
                HideSummary();
                HideGlossary();
                ShowStatements();
            }
        }

        /// <summary>
        /// Same challenge flow as StatementsClick, for the summary screen; with no challenge
        /// pending, it moves the underline to details and shows the summary.
        /// </summary>
        public async void SummaryClick() {
            progressBar.Visibility = ViewStates.Visible;
            List<MultiKeyInput> challenges = await Task.Run(() => TransactionManager.GetMultiKeyChallengeForScreen(Screen.Summary));

            if (challenges != null && challenges.Count > 0)
            {
                challengeFragment = new ChallengeFragment();
                FragmentTransaction ft1 = this.ChildFragmentManager.BeginTransaction();
                (this.Activity as LoggedInActivity).BackActions.Add(delegate {
                    FragmentTransaction ft = this.ChildFragmentManager.BeginTransaction();
                    ft.Remove(challengeFragment);
                    ft.Commit();
                });
                ft1.Add(mainView.Id, challengeFragment, "challengeFragment");
                ft1.CommitNow();
                challengeFragment.SuccessGoToScreen = delegate
                {
                    FragmentTransaction ft = this.ChildFragmentManager.BeginTransaction();
                    (this.Activity as LoggedInActivity).BackActions.RemoveAt((this.Activity as LoggedInActivity).BackActions.Count - 1);
                    ft.Remove(challengeFragment);
                    ft.Commit();
                    SummaryClick();
                };
                challengeFragment.LoadMultiKeyInputs(challenges);
                challengeFragment.ProcessInputs();
                progressBar.Visibility = ViewStates.Gone;
            }
            else
            {
                progressBar.Visibility = ViewStates.Gone;
                overviewLine.Visibility = ViewStates.Invisible;
                statementsLine.Visibility = ViewStates.Invisible;
                detailsLine.Visibility = ViewStates.Visible;
                glossaryLine.Visibility = ViewStates.Invisible;
                HideStatements();
                HideGlossary();
                ShowSummary();
            }
        }

        /// <summary>
        /// The glossary needs no challenge, so it switches the underline and children straight
        /// away.
        /// </summary>
        public void GlossaryClick()
        {
            overviewLine.Visibility = ViewStates.Invisible;
            statementsLine.Visibility = ViewStates.Invisible;
            detailsLine.Visibility = ViewStates.Invisible;
            glossaryLine.Visibility = ViewStates.Visible;
            HideStatements();
            HideSummary();
            ShowGlossary();
        }

        /// <summary>
        /// Opens a PDF overlay for a statement of this account. ShowNoticePdf uses the same field
        /// and hide method, so only one PDF overlay is tracked at a time.
        /// </summary>
        public void ShowStatementPdf(Statement statement)
        {
            pdfFragment = new AccountStatementsPdfFragment();
            pdfFragment.GoBack = HideStatementPdf;
            pdfFragment.accountId = account.ID;
            pdfFragment.statement = statement;

            FragmentTransaction transaction = this.ChildFragmentManager.BeginTransaction();
            (this.Activity as LoggedInActivity).BackActions.Add(HideStatementPdf);
            transaction.Add(mainView.Id, pdfFragment, "pdfFragment");
            transaction.Commit();
        }

        /// <summary>
        /// Same as ShowStatementPdf, but sets notice instead of statement on the overlay.
        /// </summary>
        public void ShowNoticePdf(Notice notice)
        {
            pdfFragment = new AccountStatementsPdfFragment();
            pdfFragment.GoBack = HideStatementPdf;
            pdfFragment.accountId = account.ID;
            pdfFragment.notice = notice;

            FragmentTransaction transaction = this.ChildFragmentManager.BeginTransaction();
            (this.Activity as LoggedInActivity).BackActions.Add(HideStatementPdf);
            transaction.Add(mainView.Id, pdfFragment, "pdfFragment");
            transaction.Commit();
        }

        /// <summary>
        /// Removes the PDF overlay and pops the last back action pushed by either show method.
        /// </summary>
        public void HideStatementPdf()
        {
            if (pdfFragment != null)
            {
                FragmentTransaction transaction = this.ChildFragmentManager.BeginTransaction();
                (this.Activity as LoggedInActivity).BackActions.RemoveAt((this.Activity as LoggedInActivity).BackActions.Count - 1);
                transaction.Remove(pdfFragment);
                transaction.Commit();
            }
        }

        /// <summary>
        /// Forwards to the current PDF overlay; pdfFragment must already have been set by
        /// ShowStatementPdf or ShowNoticePdf.
        /// </summary>
        public void PermissionsCheckDownloadPdf()
        {
            this.pdfFragment.PermissionsCheckDownloadPdf();
        }

        /// <summary>
        /// Maps a history cycle number to the title shown in the sub header and used to rebuild
        /// selectedCycle. Numbers outside 0 to 16 give an empty string; for example, SelectedView 6
        /// gives "Month To Date".
        /// </summary>
        public string HistoryCycleTitle(int cycle)
        {
            switch (cycle)
            {
                case 0:
                    return "Custom Search";
                case 1:
                    return "Previous Business Day";
                case 2:
                    return "Current Business Day";
                case 3:
                    return "Last 7 Days";
                case 4:
                    return "Previous Statement";
                case 5:
                    return "Current Statement";
                case 6:
                    return "Month To Date";
                case 7:
                    return "Year To Date";
                case 8:
                    return "Life To Date";
                case 9:
                    return "All";
                case 10:
                    return "Last 90 Days";
                case 11:
                    return "Last 6 Months";
                case 12:
                    return "Last 12 Months";
                case 13:
                    return "Last 18 Months";
                case 14:
                    return "Since Last Login";
                case 15:
                    return "Last 30 Days";
                case 16:
                    return "Last 60 Days";
                default:
                    return "";

            }
        }
    }


}
