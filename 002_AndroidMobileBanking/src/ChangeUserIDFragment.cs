/*
 * Lets the user replace their login User ID. OnCreateView inflates and themes the layout, shows
 * the current name from TransactionManager.UserName in the prompt, and wires the change button to
 * UpdateUserID. UpdateUserID sends the new ID in the background. It treats any reply other than
 * the exact string "success" as an error message to display. On success it copies the updated name
 * into Settings, clears the field, hides the keyboard and leaves through GoBack.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using DataAccess;
using DeviceBanking.DTO;
using AndroidX.Fragment.App;
using Android.App.AppSearch;
using static AndroidX.ViewPager.Widget.ViewPager;
using Android.Graphics;

namespace AndroidMobileBanking
{
    public class ChangeUserIDFragment : Fragment
    {
        private EditText newEditText;
        /// <summary>
        /// Read only in OnCreateView, so it must be set before the view is created to hide the back
        /// button.
        /// </summary>
        public bool isDuringLogin { get; set; }
        Action GoBack { get; set; }
        public ChangeUserIDFragment(Action back)
        {
            GoBack = back;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.changelogin, container, false);

            // Set Colors
            view.SetBackgroundColor(Colors.ScreenBackgroundColor);
            var headerLayout = view.FindViewById<RelativeLayout>(Resource.Id.changelogin_header);
            headerLayout.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
            var titleView = view.FindViewById<TextView>(Resource.Id.changelogin_title);
            titleView.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
            var backButton = view.FindViewById<ImageButton>(Resource.Id.changelogin_back_button);
            if (isDuringLogin)
            {
                backButton.Visibility = ViewStates.Gone;
            }
            backButton.Click += (a, c) => GoBack();
            var changeButton = view.FindViewById<Button>(Resource.Id.changelogin_change_button);
            changeButton.Click += (a, c) => UpdateUserID();

            if (bool.Parse(Settings.Instance.HeaderIconsLight))
            {
                backButton.SetImageResource(Resource.Drawable.arrow_left_white);
                changeButton.SetTextColor(Android.Graphics.Color.White);
            }
            else
            {
                backButton.SetImageResource(Resource.Drawable.arrow_left_black);
                changeButton.SetTextColor(Android.Graphics.Color.Black);
            }

            var prompt = view.FindViewById<TextView>(Resource.Id.changelogin_prompt);
            prompt.SetTextColor(Colors.AccountCellTextColor);
            // The current name is read once, when the view is built, and the prompt is not
            // refreshed while the screen stays open.
            prompt.Text = "Your current User ID is : " + TransactionManager.UserName + System.Environment.NewLine + "Please enter a new User ID and press the 'Change' button.";

            view.FindViewById<RelativeLayout>(Resource.Id.changelogin_new_relativelayout).SetBackgroundColor(Colors.CellBackgroundColor);
            this.newEditText = view.FindViewById<EditText>(Resource.Id.changelogin_new_edittext);
            this.newEditText.SetTextColor(Colors.DescriptionSecondaryTextColor);
            if (Colors.IsDarkMode)
            {
                view.FindViewById<ImageView>(Resource.Id.changelogin_new_imageview).SetImageResource(Resource.Drawable.iconmonstr_envelope_7);
            }
            return view;
        }

        /// <summary>
        /// Requires a LoggedInActivity host for the progress dialog. No input check is done here:
        /// an empty field is sent as-is, and any rejection text comes back as the response.
        /// </summary>
        public async void UpdateUserID()
        {
            (Activity as LoggedInActivity).ShowProgressDialog("Processing...");
            string response = await System.Threading.Tasks.Task.Run(() => TransactionManager.ChangeUserID(newEditText.Text));
            (Activity as LoggedInActivity).HideProgressDialog();
            // The reply is compared exactly, so "Success" or "success " would be shown in a toast
            // as if it were an error message.
            if (response != "success")
            {
                Toast.MakeText(Activity, response, ToastLength.Long).Show();
                return;
            }

            Toast.MakeText(Activity, "User ID sucessfully updated!", ToastLength.Long).Show();
            // Stores the name held by TransactionManager after the call, not the typed text, so
            // Settings matches whatever ChangeUserID left there.
            Settings.Instance.Username = TransactionManager.UserName;
            this.newEditText.Text = "";
            Android.Views.InputMethods.InputMethodManager imm = (Android.Views.InputMethods.InputMethodManager)Activity.GetSystemService(Android.Content.Context.InputMethodService);
            // The window token comes from the edit field, so the keyboard is hidden for the window
            // that field belongs to; flag 0 requests no extra options.
            imm.HideSoftInputFromWindow(newEditText.WindowToken, 0);
            GoBack();
        }
    }
}
