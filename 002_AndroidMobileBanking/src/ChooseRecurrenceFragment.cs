/*
 * Lets the user pick how often a transfer repeats and, for a repeating transfer, when it stops. A
 * host sets the public fields and the two callbacks before the view is built. OnCreateView finds
 * the views and calls LoadIntervals, which fills the list and the end-date row from those fields.
 * Tapping a row moves the checkmark and locks or unlocks the end-date button. That button opens a
 * child ChooseEndDateFragment, which reports back through SetEndDate. The back button hands the
 * current choice to SetRecurrence and then calls GoBack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using DeviceBanking.DTO;

namespace AndroidMobileBanking
{
	public class ChooseRecurrenceFragment : AndroidX.Fragment.App.Fragment
	{
        View mainView { get; set; }
        public Action GoBack { get; set; }
        /// <summary>
        /// Receives, in this order, whether the transfer repeats, the interval name, the repeat
        /// count and the end date. The back button is its only caller in this class, so it must be
        /// set before the user can press back.
        /// </summary>
        public Action<bool, string, int, DateTime?> SetRecurrence { get; set; }

        ProgressBar progressBar { get; set; }
        ListView listView { get; set; }
        TextView endDateTextView { get; set; }
        TextView endDateValueTextView { get; set; }
        Button endDateButton { get; set; }

        ChooseRecurrenceIntervalAdapter adapter { get; set; }
        /// <summary>
        /// LoadIntervals replaces this list and passes the same list to the adapter, so a tapped
        /// position indexes both alike.
        /// </summary>
        List<string> intervals = new List<string>();

        /// <summary>
        /// Selects the interval list without "Daily" in LoadIntervals. It must be set before the
        /// view is created to affect the first load.
        /// </summary>
        public bool IsExternalFromAccount { get; set; }

        public string selectedInterval { get; set; }
        public bool isRecurring { get; set; }
        public int numberOfTimes { get; set; }
        public DateTime? endDate { get; set; }
        ChooseEndDateFragment endDateFragment { get; set; }

        public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.ChooseRecurrenceLayout, container, false);
			view.SetBackgroundColor(Colors.ScreenBackgroundColor);
			mainView = view;

			RelativeLayout headerLayout = view.FindViewById<RelativeLayout>(Resource.Id.headerLayout);
			headerLayout.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));

			TextView headerText = view.FindViewById<TextView>(Resource.Id.headerText);
            headerText.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));

			ImageButton backButton = view.FindViewById<ImageButton>(Resource.Id.backButton);
			backButton.Click += (sender, e) =>
			{
                // Reports the choice first, then closes the screen. Both callbacks must be set, or
                // the tap throws a NullReferenceException.
                SetRecurrence(isRecurring, selectedInterval, numberOfTimes, endDate);
                GoBack();
			};

            progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);
            listView = view.FindViewById<ListView>(Resource.Id.listView);
            listView.ItemClick += onItemSelected;

            if (Colors.IsDarkMode)
            {
                listView.SetBackgroundResource(Resource.Drawable.borderLayoutDark);
                view.FindViewById<ImageView>(Resource.Id.backImage).SetImageResource(Resource.Drawable.back_arrow_dark);
                view.FindViewById<RelativeLayout>(Resource.Id.endDateLayout).SetBackgroundResource(Resource.Drawable.borderLayoutDark);
            }

            endDateTextView = view.FindViewById<TextView>(Resource.Id.endDateTextView);
            endDateValueTextView = view.FindViewById<TextView>(Resource.Id.endDateValueTextView);
            endDateButton = view.FindViewById<Button>(Resource.Id.endDateButton);
            endDateButton.Click += (sender, e) =>
            {
                ShowChooseEndDate();
            };

            TextView titleText = view.FindViewById<TextView>(Resource.Id.endDateTextView);
            titleText.SetTextColor(Colors.AccountCellTextColor);

            TextView valueText = view.FindViewById<TextView>(Resource.Id.endDateValueTextView);
            valueText.SetTextColor(Colors.DescriptionSecondaryTextColor);

            // Runs after every view field is found, because LoadIntervals and the lock and unlock
            // methods write to listView and the end-date views.
            LoadIntervals();

            return view;
		}

        void onItemSelected(object sender, AdapterView.ItemClickEventArgs e)
        {
            string tappedRow = ((ChooseRecurrenceIntervalAdapter)listView.Adapter).GetRow(e.Position);

            // Setting the adapter's selection and redrawing is what moves the checkmark to the
            // tapped row.
            adapter.selectedInterval = intervals.ElementAt(e.Position);
            adapter.NotifyDataSetChanged();

            // Both interval lists start with "Once", so position 0 always means a one-time
            // transfer. LockEndDate also clears the count and date: picking Weekly with 3 times,
            // then Once, then Weekly again shows "Until Canceled".
            if(e.Position == 0)
            {
                isRecurring = false;
                LockEndDate();
            }
            else
            {
                isRecurring = true;
                UnlockEndDate();
            }

            selectedInterval = intervals.ElementAt(e.Position);
        }

        public void LoadIntervals()
        {
            // A non-recurring state always shows "Once" checked, whatever selectedInterval held
            // before.
            if(isRecurring == false)
            {
                selectedInterval = "Once";
            }

            if(IsExternalFromAccount)
            {
                intervals = new List<string>() { "Once", "Weekly", "BiWeekly", "Monthly", "Quarterly", "SemiAnnually", "Annually" };
            }
            else
            {
                intervals = new List<string>() { "Once", "Daily", "Weekly", "BiWeekly", "Monthly", "Quarterly", "SemiAnnually", "Annually" };
            }

            // "Daily" is offered only when IsExternalFromAccount is false, so a saved "Daily"
            // choice on an external account is shown and kept as "Weekly".
            if(selectedInterval == "Daily" && !intervals.Contains("Daily"))
            {
                selectedInterval = "Weekly";
            }

            // A new adapter is built on every load, so the checkmark follows selectedInterval as
            // computed above.
            adapter = new ChooseRecurrenceIntervalAdapter(Activity, intervals, selectedInterval);
            listView.Adapter = adapter;
            adapter.NotifyDataSetChanged();

            if (isRecurring)
            {
                UnlockEndDate();
            }
            else
            {
                LockEndDate();
            }
            // When not recurring, LockEndDate has just zeroed both values, so this shows "End
            // Date" and "Until Canceled". When recurring, it shows the stored count or date.
            SetEndDate(numberOfTimes, endDate);
        }

        public void LockEndDate()
        {
            endDateValueTextView.Text = ""; 
            endDateButton.SetBackgroundColor(AndroidMobileBanking.ParseColor("#80e9eaf3"));
            endDateButton.Enabled = false;

            // With these cleared, a later SetRecurrence reports no count and no date for a
            // one-time transfer.
            numberOfTimes = 0;
            endDate = null;
        }

        public void UnlockEndDate()
        {
            // When a count or date is already set, the value text is left as it is, so a chosen
            // end is not overwritten.
            if(numberOfTimes == 0 && endDate == null)
            {
                endDateValueTextView.Text = "Until Canceled";
            }

            endDateButton.SetBackgroundColor(Android.Graphics.Color.Transparent);
            endDateButton.Enabled = true;
        }

        public void SetEndDate(int number, DateTime? date)
        {
            numberOfTimes = number;
            endDate = date;

            // The checks run in order and the count check follows the date check. If both are set,
            // for example 3 and a date, the row ends up showing "Number of Times" and "3 Time(s)".
            if(date != null)
            {
                endDateTextView.Text = "End Date";
                endDateValueTextView.Text = "Until " + endDate.Value.ToShortDateString();
            }
            if(numberOfTimes > 0)
            {
                endDateTextView.Text = "Number of Times";
                endDateValueTextView.Text = numberOfTimes.ToString() + " Time(s)";
            }
            if(date == null && numberOfTimes == 0)
            {
                endDateTextView.Text = "End Date";
                endDateValueTextView.Text = "Until Canceled";
            }
        }

        public void ShowChooseEndDate()
        {
            // The child gets the current values and writes its result back through this fragment's
            // SetEndDate, which updates both fields and both labels.
            endDateFragment = new ChooseEndDateFragment();
            endDateFragment.GoBack = HideChooseEndDate;
            endDateFragment.SetEndDate = SetEndDate;
            endDateFragment.numberOfTimes = numberOfTimes;
            endDateFragment.endDate = endDate;

            // The hide action is pushed onto the activity's BackActions. HideChooseEndDate pops
            // the last entry, so shows and hides must pair in last-in, first-out order.
            var transaction = ChildFragmentManager.BeginTransaction();
            ((LoggedInActivity)Activity).BackActions.Add(HideChooseEndDate);
            transaction.Add(mainView.Id, endDateFragment, "chooseRecurrenceFragment");
            transaction.Commit();
        }

        public void HideChooseEndDate()
        {
            if(endDateFragment != null)
            {
                // Removes the last back action, relying on it being the one ShowChooseEndDate
                // pushed.
                var transaction = ChildFragmentManager.BeginTransaction();
                ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
                transaction.Remove(endDateFragment);
                transaction.Commit();
            }
        }
    }
}
