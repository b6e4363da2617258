/*
 * Holds the eAlerts screen and three list adapters for it. The fragment lists the user's alert
 * triggers and the Do Not Disturb window. It fetches both through TransactionManager on background
 * tasks and shows a progress bar while each call runs. Tapping a trigger loads the full trigger by
 * its unique ID and opens eAlertCreateFragment as a child fragment over this view. Opening it also
 * pushes a close action onto the activity's BackActions list, and HideCreate pops that action
 * again. The create fragment gets LoadeAlerts as its refresh callback, so the list can be reloaded
 * once a trigger changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataAccess;
using DeviceBanking.DTO;
using System.Globalization;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Debug = System.Diagnostics.Debug;
using Android.App;
using AndroidX.Fragment.App;
using AndroidX.Core.Widget;
using Android.Content.Res;
using static AndroidMobileBanking.AndroidMobileBanking;

namespace AndroidMobileBanking
{
    /// <summary>
    /// Pairs an account with a checkbox state for the account chooser list; Selected is the only
    /// record of the choice that the adapter keeps.
    /// </summary>
    public class eAlertsChooseAccount
    {
        public bool Selected { get; set; }
        public Account Account { get; set; }
    }

    /// <summary>
    /// Shows selectable accounts with one checkbox per row, writing each choice back into the
    /// shared item list rather than keeping it in the views.
    /// </summary>
    public class eAlertsChooseAccountAdapter : BaseAdapter
    {
        Activity context;

        public List<eAlertsChooseAccount> items { get; set; }

        /// <summary>
        /// When true, checking a row clears every other row so that at most one item is Selected at
        /// a time.
        /// </summary>
        bool SingleSelect { get; set; }

        public eAlertsChooseAccountAdapter(
            Activity context,
            List<eAlertsChooseAccount> accts,
            bool singleSelect = false)
            : base()
        {
            this.context = context;
            this.items = accts;
            this.SingleSelect = singleSelect;
        }

        /// <summary>
        /// A new row is inflated on each call and convertView is not reused, so each CheckedChange
        /// handler is tied to a single row view and its item.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = items.ElementAt(position);

            RelativeLayout view = (RelativeLayout)context.LayoutInflater.Inflate(Resource.Layout.AccountRow, parent, false);

            view.SetBackgroundColor(Colors.CellBackgroundColor);

            var descriptionText = view.FindViewById<TextView>(Resource.Id.rowLabel);
            descriptionText.Text = item.Account.Display;
            descriptionText.SetTextColor(Colors.AccountCellTextColor);

            var lastFourText = view.FindViewById<TextView>(Resource.Id.rowLabel2);
            lastFourText.Visibility = ViewStates.Gone;

            var checkBox = view.FindViewById<CheckBox>(Resource.Id.checkBox);

            CompoundButtonCompat.SetButtonTintList(checkBox, ColorStateList.ValueOf(Colors.TextOnBackgroundColor));

            // The initial state is set before the handler is attached, so restoring it from
            // Selected does not run the handler.
            checkBox.Checked = item.Selected;

            // In single-select mode, checking row 2 of three rows sets row 2 Selected, sets the
            // other two to false, and redraws the list so their boxes clear.
            checkBox.CheckedChange += (sender, e) =>
            {
                if (SingleSelect)
                {
                    // Unchecking in single-select mode leaves Selected unchanged, so the redraw
                    // that follows shows the row checked again.
                    if (e.IsChecked)
                    {
                        foreach (var x in items)
                            x.Selected = false;

                        item.Selected = true;
                    }

                    NotifyDataSetChanged();
                }
                else
                {
                    // In multi-select mode each box maps straight onto its own item, and no redraw
                    // is needed.
                    if (e.IsChecked)
                        item.Selected = true;
                    else
                        item.Selected = false;
                }
            };

            return view;
        }

        public override int Count
        {
            get { return items.Count(); }
        }

        /// <summary>
        /// GetRow returns the typed item for a position, while GetItem returns null and GetItemId
        /// returns the position itself.
        /// </summary>
        public eAlertsChooseAccount GetRow(int position)
        {
            return items.ElementAt(position);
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

    /// <summary>
    /// Main eAlerts screen, with the trigger list, the SMS sender notice, the Do Not Disturb
    /// controls and a button that opens the alert editor.
    /// </summary>
    public class eAlertsListFragment : AndroidX.Fragment.App.Fragment
    {
        private View mainView { get; set; }
        TextView twilioNumberTextView;
        ListView listView;
        eAlertTriggerListAdapter adapter;
        TextView noeAlertsTextView { get; set; }
        ProgressBar progressBar { get; set; }
        LinearLayout ll_doNotDisturbControls;
        CheckBox doNotDisturbCheckBox;
        TextView beginText;
        TextView endText;

        public Action GoBack { get; set; }

        /// <summary>
        /// Holds the editor most recently opened by ShowCreate, so HideCreate can remove that same
        /// instance.
        /// </summary>
        eAlertCreateFragment createFragment;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.eAlerts, container, false);
            view.SetBackgroundColor(Colors.ScreenBackgroundColor);

            mainView = view;

            RelativeLayout headerWrapper = view.FindViewById<RelativeLayout>(Resource.Id.headerWrapper);
            headerWrapper.SetBackgroundColor(ParseColor(Settings.Instance.HeaderBackgroundColor));

            var headerText = view.FindViewById<TextView>(Resource.Id.headerText);
            headerText.SetTextColor(ParseColor(Settings.Instance.HeaderTextColor));

            ImageButton hamburger = view.FindViewById<ImageButton>(Resource.Id.showMenuButton);
            hamburger.Click += (a, c) =>
            {
                ((LoggedInActivity)Activity).ShowMenu();
            };

            // bool.Parse accepts only true or false text and throws on any other value.
            if (!bool.Parse(Settings.Instance.HeaderIconsLight))
            {
                hamburger.SetImageResource(Resource.Drawable.feather_menu_light);
            }

            progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);

            twilioNumberTextView = view.FindViewById<TextView>(Resource.Id.twilioNumberTextView);
            // The notice is hidden when the session has no SMS number.
            if (string.IsNullOrEmpty(TransactionManager.SessionData.TwilioTextNumber))
                twilioNumberTextView.Visibility = ViewStates.Gone;
            else
            {
                twilioNumberTextView.Visibility = ViewStates.Visible;
                try
                {
                    // The leading +1 is stripped and the rest is parsed as a number, then
                    // formatted; for example, +15551234567 becomes 5551234567 and shows as
                    // (555)123-4567.
                    twilioNumberTextView.Text = "Notice: eAlerts sent to mobile numbers will be sent from " + string.Format("{0:(###)###-####}", Double.Parse(TransactionManager.SessionData.TwilioTextNumber.Replace("+1", "")));
                }
                catch (Exception)
                {
                    // A number that cannot be parsed ends up here rather than crashing the view.
                    twilioNumberTextView.Text = "SMS Number not set.";
                }

            }

            listView = view.FindViewById<ListView>(Resource.Id.eAlertListView);
            listView.ItemClick += onItemSelected;

            noeAlertsTextView = view.FindViewById<TextView>(Resource.Id.noeAlertsTextView);

            doNotDisturbCheckBox = view.FindViewById<CheckBox>(Resource.Id.doNotDisturbCheckBox);
            doNotDisturbCheckBox.SetTextColor(Colors.TextOnBackgroundColor);
            CompoundButtonCompat.SetButtonTintList(doNotDisturbCheckBox, ColorStateList.ValueOf(Colors.TextOnBackgroundColor));
            // Checking the box only reveals the time controls and saves nothing until Save is
            // pressed; unchecking saves at once.
            doNotDisturbCheckBox.CheckedChange += async (sender, e) =>
            {
                if (doNotDisturbCheckBox.Checked)
                {
                    ll_doNotDisturbControls.Visibility = ViewStates.Visible;
                }
                else
                {
                    // Turning Do Not Disturb off sends Enabled false together with the same
                    // default window that LoadeAlerts shows when the setting is off.
                    ll_doNotDisturbControls.Visibility = ViewStates.Gone;
                    progressBar.Visibility = ViewStates.Visible;

                    var settings = new eAlertDoNotDisturbSettings();
                    settings.Enabled = false;
                    settings.BeginTime = "10:00PM";
                    settings.EndTime = "08:00AM";

                    // The network call runs on a background task, and the await resumes so the
                    // toast and progress bar are updated afterwards.
                    var success = await Task.Run(() => TransactionManager.SeteAlertDoNotDisturbSettings(settings));

                    if (success)
                        Android.Widget.Toast.MakeText(Activity, "Do Not Disturb Updated!", ToastLength.Long).Show();
                    else
                        Android.Widget.Toast.MakeText(Activity, "Error saving Do Not Disturb, please try again.", ToastLength.Long).Show();

                    progressBar.Visibility = ViewStates.Gone;
                }
            };
            // The checkbox handler above reads this field only when it fires, which is after this
            // assignment.
            ll_doNotDisturbControls = view.FindViewById<LinearLayout>(Resource.Id.ll_doNotDisturbControls);

            view.FindViewById<TextView>(Resource.Id.beginTextLabel).SetTextColor(Colors.TextOnBackgroundColor);
            beginText = view.FindViewById<TextView>(Resource.Id.beginText);
            beginText.SetTextColor(Colors.TextOnBackgroundColor);
            // Opens a 12-hour time picker set to the current begin time. ParseExact needs the
            // exact hh:mmtt form, such as 10:00PM, and throws on any other text.
            beginText.Click += (a, c) =>
            {
                //convert beginText to date
                var time = DateTime.ParseExact(beginText.Text, "hh:mmtt", CultureInfo.InvariantCulture).TimeOfDay;
                var defaultHours = time.Hours;
                var defaultMinutes = time.Minutes;

                // The false argument gives the picker a 12-hour clock, and the chosen time is
                // written back in the same form through GetTimeAsText.
                TimePickerDialog mTimePicker = new TimePickerDialog(Activity, (sender, e) =>
                {
                    beginText.Text = GetTimeAsText(e);
                }, defaultHours, defaultMinutes, false);
                mTimePicker.Show();
            };

            view.FindViewById<TextView>(Resource.Id.endTextLabel).SetTextColor(Colors.TextOnBackgroundColor);
            endText = view.FindViewById<TextView>(Resource.Id.endText);
            endText.SetTextColor(Colors.TextOnBackgroundColor);
            // Same as the begin-time handler, but reads and writes the end time.
            endText.Click += (a, c) =>
            {
                //convert endText to date
                var time = DateTime.ParseExact(endText.Text, "hh:mmtt", CultureInfo.InvariantCulture).TimeOfDay;
                var defaultHours = time.Hours;
                var defaultMinutes = time.Minutes;

                TimePickerDialog mTimePicker = new TimePickerDialog(Activity, (sender, e) =>
                {
                    endText.Text = GetTimeAsText(e);
                }, defaultHours, defaultMinutes, false);
                mTimePicker.Show();
            };

            var button = view.FindViewById<Button>(Resource.Id.doNotDisturbSaveButton);
            button.SetTextColor(Colors.TextOnBackgroundColor);
            // Saves the window shown in the two labels with Enabled true, sending the text exactly
            // as displayed.
            button.Click += async (a, c) =>
             {
                progressBar.Visibility = ViewStates.Visible;

                var settings = new eAlertDoNotDisturbSettings();
                 settings.Enabled = true;
                 settings.BeginTime = beginText.Text;
                 settings.EndTime = endText.Text;

                 var success = await Task.Run(() => TransactionManager.SeteAlertDoNotDisturbSettings(settings));

                 if (success)
                     Android.Widget.Toast.MakeText(Activity, "Do Not Disturb Updated!", ToastLength.Long).Show();
                 else
                     Android.Widget.Toast.MakeText(Activity, "Error saving Do Not Disturb, please try again.", ToastLength.Long).Show();

                 progressBar.Visibility = ViewStates.Gone;
             };

            var addButton = view.FindViewById<ImageButton>(Resource.Id.eAlertPlusButton);
            // Opens the editor with no trigger, which creates a new alert instead of editing one.
            addButton.Click += (a, c) =>
            {
                ShowCreate();
            };

            // In dark mode the plus icon and its background are swapped to match the dark theme.
            if (Colors.IsDarkMode)
            {
                addButton.SetImageResource(Resource.Drawable.material_plus_dark);
                addButton.SetBackgroundColor(Colors.CellBackgroundColor);
            }

            // Starts the async load without waiting for it, so the view is returned while the data
            // is still loading.
            LoadeAlerts();

            return view;
        }

        /// <summary>
        /// Turns a picker result into the hh:mmtt text that the click handlers parse again; for
        /// example, 13:05 gives 01:05PM and 0:30 gives 12:30AM.
        /// </summary>
        public string GetTimeAsText(TimePickerDialog.TimeSetEventArgs e)
        {
            // Hour 0 maps to 12, hours above 12 have 12 taken off, and 12 stays 12, which gives
            // the 12-hour display hour.
            var hour = e.HourOfDay > 12 ? (e.HourOfDay - 12).ToString() : (e.HourOfDay == 0 ? 12 : e.HourOfDay).ToString();

            // Single-digit hours get a leading zero to fit the two-digit hh field.
            if (hour.Length != 2)
                hour = "0" + hour;

            var minute = e.Minute < 10 ? ("0" + e.Minute.ToString()).ToString() : e.Minute.ToString();

            // Hour 12 counts as PM and hour 0 as AM, which matches the 12 shown for each.
            var dayType = e.HourOfDay >= 12 ? "PM" : "AM";

            return hour + ":" + minute + dayType;
        }

        /// <summary>
        /// Reloads the trigger list and then the Do Not Disturb settings, one after the other, with
        /// the progress bar shown across both calls. The editor's RefresheAlerts callback also runs
        /// this method, so it can be called again after creation.
        /// </summary>
        public async void LoadeAlerts()
        {
            progressBar.Visibility = ViewStates.Visible;

            List<eAlertTriggerListItem> eAlertTriggers = await System.Threading.Tasks.Task.Run(() => TransactionManager.GeteAlertTriggers());

            // A new adapter is built on each load rather than the old item list being updated.
            adapter = new eAlertTriggerListAdapter(this.Activity, eAlertTriggers);
            listView.Adapter = adapter;

            adapter.NotifyDataSetChanged();

            // An empty result shows the no-alerts message in place of the list.
            if (eAlertTriggers.Count == 0)
                noeAlertsTextView.Visibility = ViewStates.Visible;
            else
                noeAlertsTextView.Visibility = ViewStates.Gone;

            //get  DoNotDisturb
            var settings = await System.Threading.Tasks.Task.Run(() => TransactionManager.GeteAlertDoNotDisturbSettings());

            // Server times are shown as given, so the time pickers can only read them if they use
            // the hh:mmtt form.
            if (settings.Enabled)
            {
                ll_doNotDisturbControls.Visibility = ViewStates.Visible;
                doNotDisturbCheckBox.Checked = true;
                beginText.Text = settings.BeginTime;
                endText.Text = settings.EndTime;
            }
            else
            {
                doNotDisturbCheckBox.Checked = false;
                ll_doNotDisturbControls.Visibility = ViewStates.Gone;

                // The default window is shown when the setting is off, so turning the setting on
                // starts from it.
                beginText.Text = "10:00PM";
                endText.Text = "08:00AM";
            }

            progressBar.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// The list row holds only a summary, so the full trigger is fetched by its UniqueID before
        /// the editor opens.
        /// </summary>
        private async void onItemSelected(object sender, AdapterView.ItemClickEventArgs e)
        {
            var eAlertTriggerListItem = ((eAlertTriggerListAdapter)((ListView)sender).Adapter).GetRow(e.Position);

            progressBar.Visibility = ViewStates.Visible;

            eAlertTrigger trigger = await System.Threading.Tasks.Task.Run(() => TransactionManager.GeteAlertByUniqueID(eAlertTriggerListItem.UniqueID));

            progressBar.Visibility = ViewStates.Gone;

            // Passing the fetched trigger opens the editor on that existing alert.
            ShowCreate(trigger);
        }

        /// <summary>
        /// Builds a fresh editor on each call and links it back to this fragment through the GoBack
        /// and RefresheAlerts callbacks.
        /// </summary>
        public void ShowCreate(eAlertTrigger trigger = null)
        {
            createFragment = new eAlertCreateFragment();
            createFragment.GoBack = HideCreate;
            createFragment.RefresheAlerts = LoadeAlerts;
            createFragment.selectedeAlertTrigger = trigger;

            // HideCreate is pushed onto the activity's back actions, so Back closes the editor
            // instead of leaving the screen.
            var transaction = ChildFragmentManager.BeginTransaction();
            ((LoggedInActivity)Activity).BackActions.Add(HideCreate);
            // The editor is added into the container that holds this fragment's own view, so it is
            // drawn on top of the list.
            transaction.Add(mainView.Id, createFragment, "createFragment");
            // CommitNow applies the transaction at once, so the editor is in place when this
            // method returns.
            transaction.CommitNow();
        }

        /// <summary>
        /// Undoes ShowCreate by popping the last back action, which pairs with the one pushed on
        /// open, and removing the editor.
        /// </summary>
        public void HideCreate()
        {
            if (createFragment != null)
            {
                var transaction = ChildFragmentManager.BeginTransaction();
                ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
                transaction.Remove(createFragment);
                transaction.CommitNow();
            }

        }
    }

    /// <summary>
    /// Shows alert templates by name and description, one new row per position.
    /// </summary>
    public class eAlertTemplateListAdapter : BaseAdapter
    {
        Activity context;

        public List<eAlertTemplate> items { get; set; }

        public eAlertTemplateListAdapter(
            Activity context,
            List<eAlertTemplate> projects)
            : base()
        {
            this.context = context;
            this.items = projects;

        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = items.ElementAt(position);

            var view = (RelativeLayout)context.LayoutInflater.Inflate(Resource.Layout.eAlertRow, parent, false);

            var nameText = view.FindViewById<TextView>(Resource.Id.eAlertTemplateNameText);
            nameText.Text = item.Name;
            nameText.SetTextColor(Colors.AccountCellTextColor);

            var descText = view.FindViewById<TextView>(Resource.Id.eAlertTemplateDescText);
            descText.Text = item.Description;
            descText.SetTextColor(Colors.AccountCellTextColor);

            return view;
        }

        public override int Count
        {
            get { return items.Count(); }
        }

        public eAlertTemplate GetRow(int position)
        {
            return items.ElementAt(position);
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

    /// <summary>
    /// Shows trigger summaries with their name, account and note in each row.
    /// </summary>
    public class eAlertTriggerListAdapter : BaseAdapter
    {
        Activity context;

        public List<eAlertTriggerListItem> items { get; set; }

        public eAlertTriggerListAdapter(
            Activity context,
            List<eAlertTriggerListItem> projects)
            : base()
        {
            this.context = context;
            this.items = projects;

        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = items.ElementAt(position);

            var view = (RelativeLayout)context.LayoutInflater.Inflate(Resource.Layout.eAlerttriggerRow, parent, false);

            var nameText = view.FindViewById<TextView>(Resource.Id.eAlertTriggerNameText);
            nameText.Text = item.Name;
            nameText.SetTextColor(Colors.AccountCellTextColor);

            var balanceText = view.FindViewById<TextView>(Resource.Id.eAlertTriggerBalanceText);
            // The view named for a balance shows the item's Account text.
            balanceText.Text = item.Account;
            balanceText.SetTextColor(Colors.AccountCellTextColor);

            var descText = view.FindViewById<TextView>(Resource.Id.eAlertTriggerDescText);
            descText.Text = item.Note;
            descText.SetTextColor(Colors.AccountCellTextColor);

            return view;
        }

        public override int Count
        {
            get { return items.Count(); }
        }

        public eAlertTriggerListItem GetRow(int position)
        {
            return items.ElementAt(position);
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
