/*
 * Builds an editable list of nicknames for the view accounts and saves the ones that changed.
 * OnCreateView styles the header from Settings and Colors and wires the Back and Save buttons. It
 * then calls LoadAccounts, which adds one row per account from
 * AccountManager.GetViewAccounts(false) and records each row's EditText in editTexts in that same
 * order. SaveNicknames depends on that order: it walks a fresh GetViewAccounts(false) result and
 * pairs the account at each index with the editTexts entry at the same index. The account list
 * must therefore keep its count and order between loading and saving. Changed nicknames are
 * written onto the account objects before the server call and restored if the call fails.
 */
using Android.OS;
using AndroidX.Fragment.App;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using Android.Graphics;
using System.Threading.Tasks;
using DeviceBanking.DTO;
using Android.Content;
using System;
using Android.Util;
using Android.Views.InputMethods;
using DataAccess;

namespace AndroidMobileBanking
{
    public class AccountNicknamesFragment : Fragment
    {
        public Action GoBack { get; set; }
        List<Android.Widget.Switch> switches = new List<Android.Widget.Switch>();
        /// <summary>
        /// Parallel to the account list: entry i is the nickname box for the account at index i of
        /// GetViewAccounts(false).
        /// </summary>
        List<EditText> editTexts = new List<EditText>();
        LinearLayout ll_list { get; set; }
        ProgressBar progressBar { get; set; }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.AccountNicknamesFragment, container, false);

            //Check to turn the background white before setting any components that should be formatted to light or dark model
            view.SetBackgroundColor(Colors.ScreenBackgroundColor);

            RelativeLayout titleLayout = view.FindViewById<RelativeLayout>(Resource.Id.topHeader);
            titleLayout.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));

            TextView title = view.FindViewById<TextView>(Resource.Id.headerLabel);
            title.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));

            ImageButton backBtn = view.FindViewById<ImageButton>(Resource.Id.BackButton);
            // The keyboard is hidden for every nickname box, since any of them may hold focus, and
            // then GoBack runs. GoBack must be assigned by the host before Back can be tapped.
            backBtn.Click += delegate
            {
                InputMethodManager imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                foreach (EditText editText in editTexts)
                {
                    imm.HideSoftInputFromWindow(editText.WindowToken, 0);
                }
                GoBack();
            };

            Button saveButton = view.FindViewById<Button>(Resource.Id.SaveButton);
            // Dismisses the keyboard the same way as Back, then saves. SaveNicknames is async
            // void, so this handler returns before the server call finishes.
            saveButton.Click += delegate
            {
                InputMethodManager imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                foreach (EditText editText in editTexts)
                {
                    imm.HideSoftInputFromWindow(editText.WindowToken, 0);
                }
                SaveNicknames();
            };

            view.FindViewById<LinearLayout>(Resource.Id.topTextContainer).SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
            view.FindViewById<TextView>(Resource.Id.textLeft).SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
            view.FindViewById<TextView>(Resource.Id.topText).SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
            view.FindViewById<TextView>(Resource.Id.textRight).SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));

            view.FindViewById<TextView>(Resource.Id.topText).Visibility = ViewStates.Gone;

            progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);
            ll_list = view.FindViewById<LinearLayout>(Resource.Id.ll_list);

            // bool.Parse accepts only "True" or "False", ignoring case and surrounding whitespace.
            // Any other value throws FormatException here, before the list is loaded.
            if (bool.Parse(Settings.Instance.HeaderIconsLight))
            {
                backBtn.SetImageResource(Resource.Drawable.back_arrow_white);
                saveButton.SetTextColor(Android.Graphics.Color.White);
            }
            else
            {
                backBtn.SetImageResource(Resource.Drawable.back_arrow_black);
                saveButton.SetTextColor(Android.Graphics.Color.Black);
            }

            LoadAccounts();

            return view;
        }

        public void LoadAccounts()
        {
            // A new list is created so that the index pairing with the accounts added below starts
            // from zero.
            editTexts = new List<EditText>();
            // Pixel sizes from dimension resources. height sets each row's height and both sides
            // of the square delete image. margin spaces the label, the nickname box and the
            // image's padding.
            int height = Resources.GetDimensionPixelSize(Resource.Dimension.account_list_height);
            int padding = Resources.GetDimensionPixelSize(Resource.Dimension.menu_padding);
            int margin = Resources.GetDimensionPixelSize(Resource.Dimension.account_list_text_margin);
            int switchPadding = Resources.GetDimensionPixelSize(Resource.Dimension.padding);

            // Get account list 

            List<Account> accounts = AccountManager.GetViewAccounts(false);

            foreach (Account account in accounts)
            {
                LinearLayout accountLayout = new LinearLayout(Activity);
                accountLayout.Orientation = Orientation.Horizontal;
                LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
                accountLayout.LayoutParameters = layoutParams;
                ll_list.AddView(accountLayout);

                //Background of main layout
                ll_list.SetBackgroundColor(Colors.CellBackgroundColor);

                // Account Name (+ type)
                TextView accountLabel = new TextView(Activity);
                string type = account.ModuleDisplayName;
                accountLabel.Text = type + " " + account.MaskedNumber;
                accountLabel.Gravity = GravityFlags.CenterVertical;
                accountLabel.SetTextColor(Colors.AccountCellTextColor);
                accountLabel.SetIncludeFontPadding(false);
                accountLabel.SetMaxLines(1);

                // Zero width with equal weight 2 gives the label and the nickname box half of the
                // row's width each. The delete image next to them starts Gone and takes no space.
                layoutParams = new LinearLayout.LayoutParams(0, height, 2);
                layoutParams.Gravity = GravityFlags.CenterVertical;
                layoutParams.SetMargins(margin, 0, 0, 0);
                accountLabel.LayoutParameters = layoutParams;
                accountLayout.AddView(accountLabel);

                // Description
                EditText accountDescription = new EditText(Activity);
                accountDescription.Text = account.NickName;
                accountDescription.SetTextSize(ComplexUnitType.Sp, 13);
                accountDescription.Gravity = GravityFlags.Right | GravityFlags.CenterVertical;
                accountDescription.SetTextColor(Colors.DescriptionSecondaryTextColor);
                accountDescription.SetBackgroundColor(Android.Graphics.Color.Transparent);
                accountDescription.SetMaxLines(1);
                // Caps the nickname at 63 characters; typed or pasted text beyond that is dropped.
                accountDescription.SetFilters(new Android.Text.IInputFilter[] { new Android.Text.InputFilterLengthFilter(63) });
                accountDescription.InputType = Android.Text.InputTypes.ClassText;

                layoutParams = new LinearLayout.LayoutParams(0, height, 2);
                layoutParams.SetMargins(0, 0, margin, 0);
                accountDescription.LayoutParameters = layoutParams;
                accountLayout.AddView(accountDescription);

                editTexts.Add(accountDescription);

                // Delete "x" button
                ImageView switchImageView = new ImageView(Activity);

                // The image is created and sized but starts Gone, so it is neither shown nor laid
                // out, and no click handler is attached to it.
                switchImageView.Visibility = ViewStates.Gone;
                if (Colors.IsDarkMode)
                {
                    switchImageView.SetImageResource(Resource.Drawable.nickname_delete_dark_mode);
                }
                else
                {
                    switchImageView.SetImageResource(Resource.Drawable.nickname_delete);
                }                
                switchImageView.SetPadding(margin, margin, margin, margin);
                layoutParams = new LinearLayout.LayoutParams(height, height);
                switchImageView.LayoutParameters = layoutParams;
                accountLayout.AddView(switchImageView);

                // Divider
                if (AccountManager.GetViewAccounts(false).IndexOf(account) != AccountManager.GetViewAccounts(false).Count - 1)
                {
                    View dividerView = new View(Activity);
                    dividerView.SetBackgroundResource(Resource.Color.divider);
                    LinearLayout.LayoutParams divideLayoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, Resources.GetDimensionPixelSize(Resource.Dimension.menu_padding));
                    dividerView.LayoutParameters = divideLayoutParams;
                    ll_list.AddView(dividerView);
                }
            }
        }

        /// <summary>
        /// Save stays enabled during the request; only the progress bar shows that work is in
        /// progress.
        /// </summary>
        public async void SaveNicknames()
        {
            progressBar.Visibility = ViewStates.Visible;

            List<Account> accountsToUpdate = new List<Account>();
            List<string> previousNicknames = new List<string>();
            List<Account> viewAccounts = AccountManager.GetViewAccounts(false);

            int index = 0;
            // Pairs each account with the editTexts entry at the same index. With accounts A, B
            // and C and only B edited, accountsToUpdate becomes [B] and previousNicknames holds
            // B's old name at index 0. Both lists stay aligned for the rollback below.
            foreach (Account acct in viewAccounts)
            {
                bool needsUpdate = false;
                // Only changed nicknames are collected. The comparison is ordinal, so a change of
                // letter case or an added space counts as a change.
                if (acct.NickName != editTexts[index].Text)
                {                    
                    needsUpdate = true;
                    // The nickname is written onto the account object before the server call; if
                    // the update fails the previous value is put back on the in-memory account.
                    previousNicknames.Add(acct.NickName);
                    viewAccounts[index].NickName = editTexts[index].Text;
                }
                
                if (needsUpdate)
                {
                    accountsToUpdate.Add(viewAccounts[index]);                    
                }
                index++;
            }           

            bool success = false;
            // The server call runs on a thread-pool thread and is made even when accountsToUpdate
            // is empty. After the await, execution continues on the UI thread's context, so the
            // toasts and views below are touched from the UI thread.
            await Task.Run(() => success = TransactionManager.UpdateAccountNicknames(accountsToUpdate));

            if(success)
            {
                Toast.MakeText(Activity, "Account Options successfully updated!", ToastLength.Long).Show();
                GoBack();
            }
            else
            {
                // Restores each changed account from previousNicknames at the same index. This
                // works because both lists got one entry per changed account, in the same order.
                // The text boxes keep the user's edits, so Save can be tapped again.
                for (int i = 0; i < accountsToUpdate.Count; i++)
                {
                    accountsToUpdate[i].NickName = previousNicknames[i];
                }
                Toast.MakeText(Activity, "There was an error updating your account options. Please try again.", ToastLength.Long).Show();
            }

            // Runs on both paths; on success it runs after GoBack.
            progressBar.Visibility = ViewStates.Gone;
        }
    }
}
