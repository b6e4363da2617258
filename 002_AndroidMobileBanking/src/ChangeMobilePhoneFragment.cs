/*
 * Lets the user view and replace the mobile phone number on file through a two-step text-code
 * check. OnCreateView inflates and themes the layout and stores the number field, code field,
 * verify panel and progress bar in fields. It then calls GetMobilePhoneNumber to fill in the
 * current number in the background. One button drives both steps. While its label reads "Change"
 * it sends a code to the entered number and reveals the verify panel; once relabelled "Verify" it
 * checks the code against the same, now locked, number. The screen leaves only through the GoBack
 * callback passed in at construction.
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
    public class ChangeMobilePhoneFragment : Fragment
    {
        private EditText mobilePhoneNumberEditText;
        private EditText codeEditText;
        /// <summary>
        /// Read only in OnCreateView, so it must be set before the view is created for the back
        /// button to be hidden.
        /// </summary>
        public bool isDuringLogin { get; set; }
        /// <summary>
        /// Supplied at construction and invoked by the back button and after a successful
        /// verification, so it must not be null.
        /// </summary>
        Action GoBack { get; set; }
        /// <summary>
        /// Panel holding the code field; made visible only after a code has been sent successfully.
        /// </summary>
        private RelativeLayout rl_changeMobilePhoneVerify;
        private ProgressBar progressBar;
        public ChangeMobilePhoneFragment(Action back)
        {
            GoBack = back;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.changemobilephone, container, false);

            // Set Colors
            view.SetBackgroundColor(Colors.ScreenBackgroundColor);
            var headerLayout = view.FindViewById<RelativeLayout>(Resource.Id.changemobilephone_header);
            headerLayout.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
            var titleView = view.FindViewById<TextView>(Resource.Id.changemobilephone_title);
            titleView.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
            var backButton = view.FindViewById<ImageButton>(Resource.Id.changemobilephone_back_button);
            // When isDuringLogin is true the back button is removed from the layout, but its click
            // handler is still attached below.
            if (isDuringLogin)
            {
                backButton.Visibility = ViewStates.Gone;
            }
            backButton.Click += (a, c) => GoBack();
            var changeButton = view.FindViewById<Button>(Resource.Id.changemobilephone_change_button);
            changeButton.Click += async (a, c) =>
            {
                // The button label doubles as the step marker. "Change" means no code has been
                // sent yet. Any other label, set to "Verify" after a successful send, runs the
                // code check instead.
                if (changeButton.Text == "Change")
                {
                    if (string.IsNullOrWhiteSpace(mobilePhoneNumberEditText.Text))
                    {
                        Toast.MakeText(Activity, "Must enter a phone number", ToastLength.Long).Show();
                        return;
                    }
                    // Only the character count is checked. "5551234567" passes, while
                    // "555-123-4567" (12 characters) is rejected here.
                    if (mobilePhoneNumberEditText.Text.Length != 10)
                    {
                        Toast.MakeText(Activity, "Must enter a valid 10-digit phone number", ToastLength.Long).Show();
                        return;
                    }
                    this.progressBar.Visibility = ViewStates.Visible;
                    // The call runs on a worker thread so the UI is not blocked. The code after
                    // the await touches views, so it relies on resuming on the UI thread.
                    bool sendCodeResult = await System.Threading.Tasks.Task.Run(() => TransactionManager.SendMobilePhoneChangeValidationCode(mobilePhoneNumberEditText.Text));
                    this.progressBar.Visibility = ViewStates.Gone;
                    if (sendCodeResult)
                    {
                        // Disabling the number field keeps the number the code was sent to
                        // unchanged for the verify call, which reads the same field.
                        this.rl_changeMobilePhoneVerify.Visibility = ViewStates.Visible;
                        (changeButton as TextView).Text = "Verify";
                        this.mobilePhoneNumberEditText.Enabled = false;
                        Toast.MakeText(Activity, "Code sent!", ToastLength.Long).Show();
                    }
                    else
                    {
                        (Activity as LoggedInActivity).alertDialog = new Android.App.AlertDialog.Builder(Activity)
                           .SetTitle("Error")
                           .SetMessage("There was an error sending the code. Please try again.")
                           .SetPositiveButton("Ok", (a, c) =>
                           {
                           })
                           .Show();
                    }
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(this.codeEditText.Text))
                    {
                        Toast.MakeText(Activity, "Must enter a code", ToastLength.Long).Show();
                        return;
                    }

                    this.progressBar.Visibility = ViewStates.Visible;
                    // Both the number and the code are sent. On failure the button stays in the
                    // Verify step, so the user can retry with another code without resending.
                    bool verifyCodeResult = await System.Threading.Tasks.Task.Run(() => TransactionManager.VerifyMobilePhoneChangeValidationCode(mobilePhoneNumberEditText.Text, codeEditText.Text));
                    this.progressBar.Visibility = ViewStates.Gone;
                    if (verifyCodeResult)
                    {
                        (Activity as LoggedInActivity).alertDialog = new Android.App.AlertDialog.Builder(Activity)
                           .SetTitle("Success")
                           .SetMessage("Mobile Phone Number has been updated!")
                           .SetPositiveButton("Ok", (a, c) =>
                           {
                           })
                           .Show();

                        // GoBack is called right after Show, without waiting for the user to
                        // dismiss the success dialog.
                        GoBack();
                    }
                    else
                    {
                        (Activity as LoggedInActivity).alertDialog = new Android.App.AlertDialog.Builder(Activity)
                           .SetTitle("Incorrect Code")
                           .SetMessage("The code you entered was incorrect. Please try again.")
                           .SetPositiveButton("Ok", (a, c) =>
                           {
                           })
                           .Show();
                    }
                }
            };

            // bool.Parse accepts only "True" or "False" (case-insensitive) and throws on anything
            // else, including null.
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

            var prompt = view.FindViewById<TextView>(Resource.Id.changemobilephone_prompt);
            prompt.SetTextColor(Colors.AccountCellTextColor);
            prompt.Text = "To better serve you, please provide or verify your mobile phone number. Below is the mobile phone number we have on file for you. If it is blank or incorrect, please update the mobile phone number then click \"Change\". A text messaging-enabled mobile device with a text messaging plan is required and charges from your carrier for usage may apply. By adding your mobile phone number, you allow us to send you text messages. To opt out, simply delete your mobile phone number.";

            view.FindViewById<RelativeLayout>(Resource.Id.changemobilephone_edittext_relativelayout).SetBackgroundColor(Colors.CellBackgroundColor);
            this.mobilePhoneNumberEditText = view.FindViewById<EditText>(Resource.Id.changemobilephone_edittext);
            this.mobilePhoneNumberEditText.SetTextColor(Colors.DescriptionSecondaryTextColor);
            this.rl_changeMobilePhoneVerify = view.FindViewById<RelativeLayout>(Resource.Id.rl_changemobilephone_verify);
            this.rl_changeMobilePhoneVerify.SetBackgroundColor(Colors.CellBackgroundColor);
            this.codeEditText = view.FindViewById<EditText>(Resource.Id.edittext_changemobilephone_code);
            this.codeEditText.SetTextColor(Colors.DescriptionSecondaryTextColor);
            this.progressBar = view.FindViewById<ProgressBar>(Resource.Id.changemobilephone_progressbar);
            if (Colors.IsDarkMode)
            {
                view.FindViewById<ImageView>(Resource.Id.changemobilephone_edittext_icon).SetImageResource(Resource.Drawable.iconmonstr_envelope_7);
            }

            // Must run after the fields above are assigned, because GetMobilePhoneNumber writes to
            // both edit fields and the progress bar.
            GetMobilePhoneNumber();

            return view;
        }

        /// <summary>
        /// Being async void, it cannot be awaited; the number appears whenever the background fetch
        /// completes. Both fields are cleared first, so any earlier entry or code is discarded. The
        /// fetched value then overwrites anything typed while it loaded.
        /// </summary>
        public async void GetMobilePhoneNumber()
        {
            this.mobilePhoneNumberEditText.Text = "";
            this.codeEditText.Text = "";
            this.progressBar.Visibility = ViewStates.Visible;
            string mobilePhoneNumber = await System.Threading.Tasks.Task.Run(() => TransactionManager.GetMobilePhoneNumber());
            this.progressBar.Visibility = ViewStates.Gone;
            this.mobilePhoneNumberEditText.Text = mobilePhoneNumber;
        }
    }
}
