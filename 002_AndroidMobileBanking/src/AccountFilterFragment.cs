/*
 * Builds the transaction-history filter screen and turns its inputs into one HistorySearchSettings
 * that is handed to the host through LoadTransactions. The host must set cycles and selectedCycle
 * before the view is created, because LoadCycles runs at the end of OnCreateView, and both the
 * Advanced toggle and the Search button read selectedCycle.Key. Basic shows a list of history
 * cycles, and the selection is tracked in both this fragment and its adapter. Advanced shows
 * amount, check number, date and transaction type fields. The date pickers, the type chooser and
 * the radio handler write straight into the shared settings object, while amounts and check
 * numbers are read only when Search is tapped.
 */
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidMobileBanking;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using DataAccess;
using DeviceBanking.DTO;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.Globalization;



namespace AndroidMobileBanking
{
    public class AccountFilterFragment : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Root of the inflated layout; its Id is the container that the transaction type chooser
        /// is added into.
        /// </summary>
        View mainView { get; set; }

        public Action GoBack { get; set; }
        public List<AvailHstCycleItem> cycles { get; set; }
        public AvailHstCycleItem selectedCycle { get; set; }
        /// <summary>
        /// Called by Search with the filled settings and the raw free-text search, after GoBack has
        /// already run.
        /// </summary>
        public Action<HistorySearchSettings, string> LoadTransactions { get; set; }

        RadioButton basicRadio { get; set; }
        RadioButton advancedRadio { get; set; }

        RecyclerView recyclerView { get; set; }
        AccountFilterAdapter adapter { get; set; }
        RelativeLayout advancedLayout { get; set; }
        EditText searchEditText { get; set; }
        EditText fromAmountEditText { get; set; }
        EditText toAmountEditText { get; set; }
        EditText fromCheckEditText { get; set; }
        EditText toCheckEditText { get; set; }
        TextView transactionTypeValueTextView { get; set; }
        ChooseTransactionTypeFragment chooseTransactionTypeFragment { get; set; }
        /// <summary>
        /// Passed to each new chooser so it opens on the last chosen type.
        /// </summary>
        TransactionTypes selectedTransactionType { get; set; }

        TextView fromDateTextView { get; set; }
        TextView toDateTextView { get; set; }

        /// <summary>
        /// One instance lives for the whole fragment, so values set by earlier searches carry into
        /// later ones unless overwritten; empty amount and check fields restore the initial value.
        /// </summary>
        HistorySearchSettings settings = new HistorySearchSettings();


        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.account_filter, container, false);
            view.SetBackgroundColor(Colors.ScreenBackgroundColor);
            mainView = view;

            var filterHeaderLayout = view.FindViewById<RelativeLayout>(Resource.Id.filterHeaderLayout);
            // Header colors come from Settings as strings and go through the app's ParseColor.
            filterHeaderLayout.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));

            var titleTextView = view.FindViewById<TextView>(Resource.Id.accountFilterHeaderTitleTextView);
            titleTextView.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));

            var levelsRadioGroup = view.FindViewById<RadioGroup>(Resource.Id.levelsRadioGroup);
            levelsRadioGroup.CheckedChange += RadioGroup_CheckedChange;
            basicRadio = view.FindViewById<RadioButton>(Resource.Id.basicRadio);
            basicRadio.SetTextColor(Colors.BlackWhiteTextColor);
            advancedRadio = view.FindViewById<RadioButton>(Resource.Id.advancedRadio);
            advancedRadio.SetTextColor(Colors.BlackWhiteTextColor);
            if (Colors.IsDarkMode)
            {
                basicRadio.ButtonTintList = Colors.DarkModeTintList;
                advancedRadio.ButtonTintList = Colors.DarkModeTintList;
            }

            var backButton = view.FindViewById<ImageButton>(Resource.Id.backButton);
            backButton.Click += (a, b) => {
                GoBack();
            };

           var searchButton = view.FindViewById<Button>(Resource.Id.searchButton);
            // Search closes the screen first, then builds the settings from the current field
            // values and passes them on.
            searchButton.Click += (a, b) => {
                DismissKeyboard();
                GoBack();

                // The view starts as the selected cycle's key and is overridden to Advanced when
                // that radio is checked.
                settings.SelectedView = (HistoryCycle)selectedCycle.Key;
                if (advancedRadio.Checked)
                    settings.SelectedView = HistoryCycle.Advanced;
                // A fresh instance supplies the default for any empty field, so clearing a field
                // undoes a value kept in the long-lived settings object from an earlier search.
                var initialSettings = new HistorySearchSettings();
                decimal tempDecimal = new decimal();
                if (!String.IsNullOrWhiteSpace(fromAmountEditText.Text))
                {
                    // Parsed with the invariant culture to match the '.'-only trimming below; when
                    // parsing fails TryParse leaves zero, so an entry of "." becomes 0.
                    Decimal.TryParse(fromAmountEditText.Text, NumberStyles.Number, CultureInfo.InvariantCulture, out tempDecimal);
                    settings.FromAmount = tempDecimal;
                }
                else
                    settings.FromAmount = initialSettings.FromAmount;
                if (!String.IsNullOrWhiteSpace(toAmountEditText.Text))
                {
                    Decimal.TryParse(toAmountEditText.Text, NumberStyles.Number, CultureInfo.InvariantCulture, out tempDecimal);
                    settings.ToAmount = tempDecimal;
                }
                else
                    settings.ToAmount = initialSettings.ToAmount;
                int tempInt = 0;
                if (!String.IsNullOrWhiteSpace(fromCheckEditText.Text))
                {
                    // Check numbers use the current culture and default integer rules; a
                    // non-numeric or too-large entry yields 0.
                    Int32.TryParse(fromCheckEditText.Text, out tempInt);
                    settings.FromCheck = tempInt;
                }
                else
                    settings.FromCheck = initialSettings.FromCheck;
                if (!String.IsNullOrWhiteSpace(toCheckEditText.Text))
                {
                    Int32.TryParse(toCheckEditText.Text, out tempInt);
                    settings.ToCheck = tempInt;
                }
                else
                    settings.ToCheck = initialSettings.ToCheck;
                LoadTransactions(settings, searchEditText.Text);
            };

            recyclerView = view.FindViewById<RecyclerView>(Resource.Id.accountFilterRecyclerView);
            recyclerView.HasFixedSize = true;
            recyclerView.AddItemDecoration(new DividerItemDecoration(recyclerView.Context, 1));
            if (Colors.IsDarkMode)
                recyclerView.SetBackgroundResource(Resource.Drawable.layout_gradient_background_drk);

            advancedLayout = view.FindViewById<RelativeLayout>(Resource.Id.advancedLayout);
            if (Colors.IsDarkMode)
                advancedLayout.SetBackgroundResource(Resource.Drawable.layout_gradient_background_drk);

            searchEditText = view.FindViewById<EditText>(Resource.Id.searchEditText);
            searchEditText.SetTextColor(Colors.TextOnBackgroundColor);

            var fromAmountTextView = view.FindViewById<TextView>(Resource.Id.fromAmountTextView);
            fromAmountEditText = view.FindViewById<EditText>(Resource.Id.fromAmountEditText);
            // Keeps at most one decimal point and two decimal places. When a second point appears,
            // the last character is dropped, which removes a point typed at the end. Extra decimal
            // digits are cut: for "12.345" the point is at index 2, and the length 6 exceeds 5, so
            // the text becomes "12.34". Setting Text raises this handler again, and that pass
            // finds nothing to change; SetSelection puts the cursor back at the end.
            fromAmountEditText.AfterTextChanged += (a, b) =>
            {
                char decimalSymbol = '.';
                if (fromAmountEditText.Text.IndexOf(decimalSymbol) != fromAmountEditText.Text.LastIndexOf(decimalSymbol))
                {
                    fromAmountEditText.Text = fromAmountEditText.Text.Substring(0, fromAmountEditText.Text.Length - 1);
                    fromAmountEditText.SetSelection(fromAmountEditText.Text.Length);
                }
                if (fromAmountEditText.Text.Contains(decimalSymbol) && fromAmountEditText.Text.Length > fromAmountEditText.Text.IndexOf(decimalSymbol) + 3)
                {
                    fromAmountEditText.Text = fromAmountEditText.Text.Substring(0, fromAmountEditText.Text.IndexOf(decimalSymbol) + 3);
                    fromAmountEditText.SetSelection(fromAmountEditText.Text.Length);
                }
            };
            var toAmountTextView = view.FindViewById<TextView>(Resource.Id.toAmountTextView);
            toAmountEditText = view.FindViewById<EditText>(Resource.Id.toAmountEditText);
            // Same rules as the from-amount field: one point, at most two decimal places, and the
            // cursor moved to the end after any trim.
            toAmountEditText.AfterTextChanged += (a, b) =>
            {
                char decimalSymbol = '.';
                if (toAmountEditText.Text.IndexOf(decimalSymbol) != toAmountEditText.Text.LastIndexOf(decimalSymbol))
                {
                    toAmountEditText.Text = toAmountEditText.Text.Substring(0, toAmountEditText.Text.Length - 1);
                    toAmountEditText.SetSelection(toAmountEditText.Text.Length);
                }
                if (toAmountEditText.Text.Contains(decimalSymbol) && toAmountEditText.Text.Length > toAmountEditText.Text.IndexOf(decimalSymbol) + 3)
                {
                    toAmountEditText.Text = toAmountEditText.Text.Substring(0, toAmountEditText.Text.IndexOf(decimalSymbol) + 3);
                    toAmountEditText.SetSelection(toAmountEditText.Text.Length);
                }
            };
            var fromCheckTextView = view.FindViewById<TextView>(Resource.Id.fromCheckTextView);
            fromCheckEditText = view.FindViewById<EditText>(Resource.Id.fromCheckEditText);
            var toCheckTextView = view.FindViewById<TextView>(Resource.Id.toCheckTextView);
            toCheckEditText = view.FindViewById<EditText>(Resource.Id.toCheckEditText);
            var transactionTypeTextView = view.FindViewById<TextView>(Resource.Id.transactionTypeTextView);
            transactionTypeValueTextView = view.FindViewById<TextView>(Resource.Id.transactionTypeValueTextView);
            var transactionTypeButton = view.FindViewById<Button>(Resource.Id.transactionTypeButton);
            transactionTypeButton.Click += (a, b) => {
                ShowChooseTransactionType();
            };
            var fromDateTextView = view.FindViewById<TextView>(Resource.Id.fromDateTextView);
            this.fromDateTextView = view.FindViewById<TextView>(Resource.Id.fromDateValueTextView);
            // The picker opens on the date now shown, parsed with the current culture from its
            // ToShortDateString text; that text is set in RadioGroup_CheckedChange when Advanced
            // is chosen. The dialog takes zero-based months, hence Month - 1.
            this.fromDateTextView.Click += (a, b) => {
                DateTime dt = DateTime.Parse(this.fromDateTextView.Text);
                DatePickerDialog datePicker = new DatePickerDialog(Activity, 4, FromDatePicked, dt.Year, dt.Month - 1, dt.Day);
                datePicker.Show();
            };
            var toDateTextView = view.FindViewById<TextView>(Resource.Id.toDateTextView);
            this.toDateTextView = view.FindViewById<TextView>(Resource.Id.toDateValueTextView);
            // Same as the from date, but the picked result goes to ToDatePicked.
            this.toDateTextView.Click += (a, b) => {
                DateTime dt = DateTime.Parse(this.toDateTextView.Text);
                DatePickerDialog datePicker = new DatePickerDialog(Activity, 4, ToDatePicked, dt.Year, dt.Month - 1, dt.Day);
                datePicker.Show();
            };

            if (Colors.IsDarkMode)
            {
                fromAmountTextView.SetTextColor(Colors.AccountCellTextColor);
                fromAmountEditText.SetTextColor(Colors.DescriptionSecondaryTextColor);
                toAmountTextView.SetTextColor(Colors.AccountCellTextColor);
                toAmountEditText.SetTextColor(Colors.DescriptionSecondaryTextColor);
                fromCheckTextView.SetTextColor(Colors.AccountCellTextColor);
                fromCheckEditText.SetTextColor(Colors.DescriptionSecondaryTextColor);
                toCheckTextView.SetTextColor(Colors.AccountCellTextColor);
                toCheckEditText.SetTextColor(Colors.DescriptionSecondaryTextColor);
                transactionTypeTextView.SetTextColor(Colors.AccountCellTextColor);
                transactionTypeValueTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);
                fromDateTextView.SetTextColor(Colors.AccountCellTextColor);
                this.fromDateTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);
                toDateTextView.SetTextColor(Colors.AccountCellTextColor);
                this.toDateTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);
            }

            // HeaderIconsLight is a text setting that bool.Parse reads as "true" or "false" in any
            // case; it picks the light or dark back icon and the matching Search text color.
            if (bool.Parse(Settings.Instance.HeaderIconsLight))
            {
                backButton.SetImageResource(Resource.Drawable.goback_arrow);
                searchButton.SetTextColor(Color.White);
            }
            else
            {
                backButton.SetImageResource(Resource.Drawable.goback_arrow_dark);
                searchButton.SetTextColor(Color.Black);
            }

            // Runs after recyclerView is found, since LoadCycles attaches the adapter to it.
            LoadCycles();
            return view;
        }

        /// <summary>
        /// Switches between the cycle list and the advanced form. Entering Advanced seeds the date
        /// range from the selected cycle and writes it into both settings and the date labels. For
        /// example, Last30Days gives a start 30 days back and an end of today. Going back to Basic
        /// leaves those dates in settings.
        /// </summary>
        private void RadioGroup_CheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
            if (basicRadio.Checked)
            {
                recyclerView.Visibility = ViewStates.Visible;
                advancedLayout.Visibility = ViewStates.Gone;
            }
            else
            {
                recyclerView.Visibility = ViewStates.Gone;
                advancedLayout.Visibility = ViewStates.Visible;
                settings.StartDate = GetFromDateBySelectedCycle();
                settings.EndDate = DateTime.Today;
                fromDateTextView.Text = GetFromDateBySelectedCycle().ToShortDateString();
                toDateTextView.Text = DateTime.Now.ToShortDateString();
            }
        }

        /// <summary>
        /// Cycle-tap callback handed to the adapter; both copies of the selection change before the
        /// full refresh, so the list redraws against the new one.
        /// </summary>
        void onItemSelected(AvailHstCycleItem cycle)
        {
            selectedCycle = cycle;
            adapter.selectedCycle = cycle;
            adapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Each call builds a new adapter from the current cycles and selection, replacing any
        /// earlier one, and uses a vertical linear layout.
        /// </summary>
        public void LoadCycles()
        {
            adapter = new AccountFilterAdapter(cycles, onItemSelected, selectedCycle);
            recyclerView.SetAdapter(adapter);
            recyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            adapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// The picker reports a zero-based month, hence the +1; the date is stored at midnight and
        /// shown as a short date string.
        /// </summary>
        private void FromDatePicked(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            DateTime chosenDate = new DateTime(e.Year, e.MonthOfYear+1, e.DayOfMonth);
            settings.StartDate = chosenDate;
            fromDateTextView.Text = chosenDate.ToShortDateString();
        }

        private void ToDatePicked(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            DateTime chosenDate = new DateTime(e.Year, e.MonthOfYear+1, e.DayOfMonth);
            settings.EndDate = chosenDate;
            toDateTextView.Text = chosenDate.ToShortDateString();
        }

        /// <summary>
        /// Callback from the chooser. It keeps the type for the next chooser, stores it in settings
        /// for the next search and shows its enum name.
        /// </summary>
        public void SetTransactionType(TransactionTypes type)
        {
            selectedTransactionType = type;
            settings.TransactionType = type;
            transactionTypeValueTextView.Text = type.ToString();
        }

        /// <summary>
        /// Adds a new chooser as a child fragment inside this screen's root view and registers
        /// HideChooseTransactionType in the activity's BackActions list.
        /// </summary>
        public void ShowChooseTransactionType()
        {
            chooseTransactionTypeFragment = new ChooseTransactionTypeFragment();
            chooseTransactionTypeFragment.GoBack = HideChooseTransactionType;
            chooseTransactionTypeFragment.SelectTransactionType = SetTransactionType;
            chooseTransactionTypeFragment.selectedTransactionType = selectedTransactionType;

            var fragmentTransaction = ChildFragmentManager.BeginTransaction();
            ((LoggedInActivity)Activity).BackActions.Add(HideChooseTransactionType);
            fragmentTransaction.Add(mainView.Id, chooseTransactionTypeFragment, "chooseTransactionTypeFragment");
            fragmentTransaction.Commit();
        }

        /// <summary>
        /// Removes the last BackActions entry, which is the one Show added only if nothing else was
        /// added since, and then removes the chooser. Nothing happens if no chooser was ever shown.
        /// </summary>
        public void HideChooseTransactionType()
        {
            if (chooseTransactionTypeFragment != null)
            {
                var fragmentTransaction = ChildFragmentManager.BeginTransaction();
                ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
                fragmentTransaction.Remove(chooseTransactionTypeFragment);
                fragmentTransaction.Commit();
            }
        }

        /// <summary>
        /// Hides the soft keyboard through each amount and check field's window token; Search calls
        /// it before leaving the screen.
        /// </summary>
        public void DismissKeyboard()
        {
            InputMethodManager imm = (InputMethodManager)Activity.GetSystemService(Android.Content.Context.InputMethodService);
            imm.HideSoftInputFromWindow(fromAmountEditText.WindowToken, 0);
            imm.HideSoftInputFromWindow(toAmountEditText.WindowToken, 0);
            imm.HideSoftInputFromWindow(fromCheckEditText.WindowToken, 0);
            imm.HideSoftInputFromWindow(toCheckEditText.WindowToken, 0);
        }

        /// <summary>
        /// Maps the selected cycle to the start of its range. Rolling ranges keep the current time
        /// of day: Last90Days at 3 pm gives 3 pm ninety days ago. ThisMonth and YearToDate give
        /// midnight on the first day, LifeOfAccount gives 1 January 1970, and any other key falls
        /// back to seven days.
        /// </summary>
        public DateTime GetFromDateBySelectedCycle()
        {
            switch ((HistoryCycle)selectedCycle.Key)
            {
                case HistoryCycle.LastWeek:
                    return DateTime.Now.AddDays(-7);
                case HistoryCycle.Last30Days:
                    return DateTime.Now.AddDays(-30);
                case HistoryCycle.Last60Days:
                    return DateTime.Now.AddDays(-60);
                case HistoryCycle.Last90Days:
                    return DateTime.Now.AddDays(-90);
                case HistoryCycle.Last180Days:
                    return DateTime.Now.AddDays(-180);
                case HistoryCycle.Last365Days:
                    return DateTime.Now.AddDays(-365);
                case HistoryCycle.Last545Days:
                    return DateTime.Now.AddDays(-545);
                case HistoryCycle.ThisMonth:
                    return new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                case HistoryCycle.YearToDate:
                    return new DateTime(DateTime.Now.Year, 1, 1);
                case HistoryCycle.LifeOfAccount:
                    return new DateTime(1970, 1, 1);
                default:
                    return DateTime.Now.AddDays(-7);
            }
        }
    }
}
