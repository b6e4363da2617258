/*
 * Lists the user's view accounts, each with a switch bound to its hidden flag, and saves the flags
 * that changed. OnCreateView themes the header, wires the back and save buttons, and then calls
 * LoadAccounts, which builds one row per account and records each switch in list order.
 * SaveNicknames later walks the same account list by index against those switches, so both must
 * come from AccountManager.GetViewAccounts(false) in the same order. The back button and a
 * successful save both pass control to GoBack, which the host must set beforehand.
 */
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Fragment.App;
using DataAccess;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AndroidMobileBanking
{
    public class AccountHideShowFragment : Fragment
    {
        /// <summary>
        /// Invoked by the back button and after a successful save; it must be assigned before
        /// either happens, or the call throws a NullReferenceException.
        /// </summary>
        public Action GoBack { get; set; }

        /// <summary>
        /// switches[i] must match viewAccounts[i] in SaveNicknames. The list is reset in
        /// LoadAccounts, so rebuilding the rows after the view is recreated keeps this alignment.
        /// </summary>
        private List<Switch> switches = new List<Switch>();
        private List<EditText> editTexts = new List<EditText>();
        private LinearLayout ll_list { get; set; }
        private ProgressBar progressBar { get; set; }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragmentAccountOptions, container, false);

            view.SetBackgroundColor(Colors.ScreenBackgroundColor);
            var topBar = view.FindViewById<RelativeLayout>(Resource.Id.rlTopBar);
            topBar.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
            var title = view.FindViewById<TextView>(Resource.Id.tv_screen_title);
            title.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));

            var backButton = view.FindViewById<ImageButton>(Resource.Id.btn_back);
            backButton.Click += (a, c) =>
            {
                // For each tracked edit text, the soft keyboard is hidden from its window before
                // GoBack runs.
                InputMethodManager imm = (InputMethodManager)Activity.GetSystemService(Android.Content.Context.InputMethodService);
                foreach (var editText in editTexts)
                {
                    imm.HideSoftInputFromWindow(editText.WindowToken, 0);
                }
                GoBack();
            };

            var saveButton = view.FindViewById<Button>(Resource.Id.btn_save);
            saveButton.Click += (a, c) =>
            {
                InputMethodManager imm = (InputMethodManager)Activity.GetSystemService(Android.Content.Context.InputMethodService);
                foreach (var editText in editTexts)
                {
                    imm.HideSoftInputFromWindow(editText.WindowToken, 0);
                }
                // The keyboard is closed first. SaveNicknames returns at its first await, so the
                // click handler ends while the request is still running.
                SaveNicknames();
            };

            var listHeader = view.FindViewById<LinearLayout>(Resource.Id.ll_list_header);
            listHeader.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));

            var acctsHeaderText = view.FindViewById<TextView>(Resource.Id.tv_accts_header_txt);
            acctsHeaderText.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));


            var nicknamesHeaderText = view.FindViewById<TextView>(Resource.Id.tv_nicknames_header_txt);
            nicknamesHeaderText.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));

            progressBar = view.FindViewById<ProgressBar>(Resource.Id.saveSettingsProgress);

            ll_list = view.FindViewById<LinearLayout>(Resource.Id.ll_list);

            // Light header icons get the white back icon and white save text; otherwise the dark
            // back icon and black text are used.
            if (bool.Parse(Settings.Instance.HeaderIconsLight))
            {
                backButton.SetImageResource(Resource.Drawable.HBack);
                saveButton.SetTextColor(Android.Graphics.Color.White);
            }
            else
            {
                backButton.SetImageResource(Resource.Drawable.HBackDark);
                saveButton.SetTextColor(Android.Graphics.Color.Black);
            }

            // LoadAccounts must run after ll_list is assigned, because it adds every row to that
            // layout.
            this.LoadAccounts();

            return view;
        }

        public void LoadAccounts()
        {
            // New lists on each call drop the switches of an earlier build, so index i again
            // refers to the i-th account of this build.
            editTexts = new List<EditText>();
            switches = new List<Switch>();

            // Dimension resources are read once as pixel sizes for the current density and reused
            // for every row.
            var largeHeight = Resources.GetDimensionPixelSize(Resource.Dimension.large_item_height);
            var itemSeparatorHeight = Resources.GetDimensionPixelSize(Resource.Dimension.standard_item_separator_height);
            var mediumMargin = Resources.GetDimensionPixelSize(Resource.Dimension.medium_margin);
            var smallIconSize = Resources.GetDimensionPixelSize(Resource.Dimension.small_icon_size);

            // Build Account List
            foreach (DeviceBanking.DTO.Account account in AccountManager.GetViewAccounts(false))
            {
                LinearLayout ll = new LinearLayout(Activity);
                ll.Orientation = Orientation.Horizontal;
                LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
                ll.LayoutParameters = layoutParams;

                ll_list.AddView(ll);
                // The background is set inside the loop, so with no view accounts the list keeps
                // the layout's own background.
                ll_list.SetBackgroundColor(Colors.CellBackgroundColor);

                TextView tv_acctName = new TextView(Activity);
                tv_acctName.Text = account.ModuleDisplayName + " " + account.MaskedNumber;
                tv_acctName.Gravity = GravityFlags.CenterVertical;
                tv_acctName.SetTextColor(Colors.AccountCellTextColor);
                tv_acctName.SetIncludeFontPadding(false);
                tv_acctName.SetMaxLines(1);

                // Width 0 with weights 2 and 1 splits the row's free width: two thirds go to the
                // name and one third to the switch.
                layoutParams = new LinearLayout.LayoutParams(0, largeHeight, 2f);
                layoutParams.Gravity = GravityFlags.CenterVertical;
                layoutParams.SetMargins(mediumMargin, 0, 0, 0);
                tv_acctName.LayoutParameters = layoutParams;

                ll.AddView(tv_acctName);

                Switch acctOptions = new Switch(Activity);
                // A checked switch means the account is hidden, and an unchecked switch means it
                // is shown.
                acctOptions.Checked = account.IsHidden;


                layoutParams = new LinearLayout.LayoutParams(0, largeHeight, 1f);
                layoutParams.Gravity = GravityFlags.Center;
                layoutParams.SetMargins(0, 0, mediumMargin, 0);
                acctOptions.LayoutParameters = layoutParams;

                ll.AddView(acctOptions);

                switches.Add(acctOptions);


                ImageView details = new ImageView(Activity);
                // The details icon is created as Gone, so it takes no space in the row.
                details.Visibility = ViewStates.Gone;
                if (Colors.IsDarkMode)
                {
                    details.SetImageResource(Resource.Drawable.myAccountOptions);
                }
                else
                {
                    details.SetImageResource(Resource.Drawable.myAccountOptionsDark);
                }
                details.SetPadding(mediumMargin, mediumMargin, mediumMargin, mediumMargin);

                layoutParams = new LinearLayout.LayoutParams(largeHeight, largeHeight);
                details.LayoutParameters = layoutParams;

                ll.AddView(details);

                // A separator follows every row except the last. With three accounts, the rows at
                // index 0 and 1 each get one and the row at index 2 does not.
                if (AccountManager.GetViewAccounts(false).IndexOf(account) != AccountManager.GetViewAccounts(false).Count - 1)
                {
                    View Separator = new View(Activity);
                    Separator.SetBackgroundResource(Resource.Drawable.Border);
                    layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, Resources.GetDimensionPixelSize(Resource.Dimension.standard_item_separator_height));
                    Separator.LayoutParameters = layoutParams;

                    ll_list.AddView(Separator);
                }
            }
        }

        /// <summary>
        /// Sends only accounts whose hidden flag changed, and marks the local DTOs as changed
        /// before the call; a failed save restores their previous flags.
        /// </summary>
        public async void SaveNicknames()
        {
            bool success = false;

            // The progress bar stays visible until the request returns. It is hidden on every path
            // below.
            progressBar.Visibility = ViewStates.Visible;

            List<DeviceBanking.DTO.Account> accountsToUpdate = new List<DeviceBanking.DTO.Account>();

            var viewAccounts = AccountManager.GetViewAccounts(false);

            // Each switch is compared with its account's current flag. Only accounts that differ
            // are collected, and their flag is set to the switch value. Example: A is not hidden
            // and its switch is on, while B is hidden and its switch is on; the list then holds
            // only A, which is now hidden.
            for (int i = 0; i < viewAccounts.Count; i++)
            {
                bool needsUpdate = false;
                var acct = viewAccounts[i];

                bool isHidden = switches[i].Checked;
                if (acct.IsHidden != isHidden)
                {
                    needsUpdate = true;
                    viewAccounts[i].IsHidden = isHidden;
                }

                if (needsUpdate)
                {
                    accountsToUpdate.Add(viewAccounts[i]);
                }
            }

            // Task.Run sends the request from a thread-pool thread, and the await resumes on the
            // UI context before any view is touched. An empty list is still sent.
            await Task.Run(() => success = DataAccess.TransactionManager.UpdateAccountNicknames(accountsToUpdate));
            if (!success)
            {
                foreach (var changed in accountsToUpdate)
                {
                    // Flipping restores the old value because each listed flag changed exactly
                    // once, to the opposite of its old value. Example: A, which was just set to
                    // hidden, becomes not hidden again.
                    changed.IsHidden = !changed.IsHidden;
                }
            }
            // A detached fragment has no Activity for toasts or GoBack. In that case only the
            // progress bar is hidden, and any flags restored above stay restored.
            if (Activity == null)
            {
                progressBar.Visibility = ViewStates.Gone;
                return;
            }
            if (success)
            {
                // Leaves the screen only after a successful save. On failure the user stays on the
                // screen with the switches as they were set.
                Toast.MakeText(Activity, "Account Options successfully updated!", ToastLength.Long).Show();
                GoBack();
            }
            else
            {
                Toast.MakeText(Activity, "There was an error updating your account options. Please try again.", ToastLength.Long).Show();
            }
            progressBar.Visibility = ViewStates.Gone;
        }
    }
}
