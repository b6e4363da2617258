/*
 * Shows a password change screen and submits the new password. The constructor takes a back action
 * and a ChangePasswordResponse, and OnCreateView builds the requirements text, hides the
 * current-password row and toggles the cancel controls from them. The update button runs
 * UpdatePassword, which checks length, confirmation and sameness on the UI thread before calling
 * TransactionManager.ChangePassword on a background task. UpdatePassword casts Activity to
 * LoggedInActivity for its progress dialog, so the fragment must be hosted there to update.
 * Success clears the DisplayChangePassword setting and calls GoBack, and a failed response empties
 * all three fields.
 */
using System;
using Environment = System.Environment;
using System.Threading.Tasks;

using Android.Graphics.Drawables;
using Android.OS;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using DataAccess;
using DeviceBanking.DTO;

namespace AndroidMobileBanking
{
    public class ChangePasswordFragment : Fragment
    {
        bool goHome { get; set; }
        bool fromLogin { get; set; }
        bool ShowCancel { get; set; }

        /// <summary>
        /// Holds the password rules and the AskForCurrentPassword flag; read both when the view is
        /// built and on every update, with MinimumPasswordLength kept as a string and parsed each
        /// time.
        /// </summary>
        ChangePasswordResponse initialResponse { get; set; }

        /// <summary>
        /// Invoked both by the back button and after a successful change, so the caller decides
        /// where the user lands.
        /// </summary>
        Action GoBack { get; set; }

        /// <summary>
        /// Kept as fields because OnResume and UpdatePassword read and clear them after
        /// OnCreateView returns.
        /// </summary>
        EditText currentEditText;
        EditText newEditText;
        EditText confirmEditText;

        /// <summary>
        /// showCancel defaults to true; passing false hides the back button and leaves cancelLayout
        /// at its layout default.
        /// </summary>
        public ChangePasswordFragment(Action back, ChangePasswordResponse resp, bool showCancel=true)
        {
            GoBack = back;
            initialResponse = resp;
            ShowCancel = showCancel;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.ChangePasswordLayout, container, false);
            
            view.SetBackgroundColor(Colors.ScreenBackgroundColor);

            RelativeLayout topbarLayout = view.FindViewById<RelativeLayout>(Resource.Id.topbarLayout);
            topbarLayout.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));

            TextView titleview = view.FindViewById<TextView>(Resource.Id.title);
            titleview.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));

            ImageButton back = view.FindViewById<ImageButton>(Resource.Id.back);
            back.Click += (a, c) =>
            {
                GoBack();
            };

            // Invisible rather than Gone keeps the button's space in the top bar.
            if(!ShowCancel)
            {
                back.Visibility = ViewStates.Invisible;
            }

            Button updatebutton = view.FindViewById<Button>(Resource.Id.updateButton);
            updatebutton.Click += (a, c) =>
            {
                UpdatePassword();
            };

            // bool.Parse throws unless the setting reads True or False, ignoring case; the choice
            // picks an icon and button text colour that contrast with the header.
            if (bool.Parse(Settings.Instance.HeaderIconsLight))
            {
                back.SetImageResource(Resource.Drawable.close_light);
                updatebutton.SetTextColor(Android.Graphics.Color.White);
            }
            else
            {
                back.SetImageResource(Resource.Drawable.close_dark);
                updatebutton.SetTextColor(Android.Graphics.Color.Black);
            }
            
            TextView requirements = view.FindViewById<TextView>(Resource.Id.requirements);
            requirements.SetTextColor(Colors.AccountCellTextColor);

            // Built by appending one bullet per required rule; e.g. letters and numbers required
            // with minimum "8" gives the heading, two bullets, then "at least 8 characters" and
            // the first-character bullet, which ends without a newline.
            requirements.Text = "Your new password must meet all of the following requirements:" + Environment.NewLine;
            if (initialResponse.RequireLetters)
            {
                requirements.Text += "• Letters are required." + Environment.NewLine;
            }
            if (initialResponse.RequireNumbers)
            {
                requirements.Text += "• Numbers are required." + Environment.NewLine;
            }
            if (initialResponse.RequireSymbols)
            {
                requirements.Text += "• Symbols are required. (!@#$%^&*?+=~-)" + Environment.NewLine;
            }
            requirements.Text += "• The new password must have at least " + initialResponse.MinimumPasswordLength + " characters." + Environment.NewLine + "• The first character must be a letter or a number.";

            ((RelativeLayout)view.FindViewById(Resource.Id.passwordsLayout)).SetBackgroundColor(Colors.CellBackgroundColor);

            currentEditText = view.FindViewById<EditText>(Resource.Id.currentPasswordEditText);
            currentEditText.SetTextColor(Colors.DescriptionSecondaryTextColor);

            newEditText = view.FindViewById<EditText>(Resource.Id.newPasswordEditText);
            newEditText.SetTextColor(Colors.DescriptionSecondaryTextColor);

            confirmEditText = view.FindViewById<EditText>(Resource.Id.confirmPasswordEditText);
            confirmEditText.SetTextColor(Colors.DescriptionSecondaryTextColor);

            ImageView currentImageView = view.FindViewById<ImageView>(Resource.Id.currentEyeImageView);
            currentImageView.Click += (a, c) =>
            {
                AndroidMobileBanking.HideShowPassword(currentEditText, currentImageView, Colors.IsDarkMode);
            };

            ImageView newImageView = view.FindViewById<ImageView>(Resource.Id.newEyeImageView);
            newImageView.Click += (a, c) =>
            {
                AndroidMobileBanking.HideShowPassword(newEditText, newImageView, Colors.IsDarkMode);
            };

            ImageView confirmImageView = view.FindViewById<ImageView>(Resource.Id.confirmEyeImageView);
            confirmImageView.Click += (a, c) =>
            {
                AndroidMobileBanking.HideShowPassword(confirmEditText, confirmImageView, Colors.IsDarkMode);
            };

            if (Colors.IsDarkMode)
            {
                currentImageView.SetImageResource(Resource.Drawable.password_eye_toggle_white);
                newImageView.SetImageResource(Resource.Drawable.password_eye_toggle_white);
                confirmImageView.SetImageResource(Resource.Drawable.password_eye_toggle_white);
            }

            View dividerView = view.FindViewById<View>(Resource.Id.view);

            // With the current field hidden its text stays empty, so an empty string is sent as
            // the old password.
            if (!initialResponse.AskForCurrentPassword)
            {
                currentEditText.Visibility = ViewStates.Gone;
                currentImageView.Visibility = ViewStates.Gone;
                dividerView.Visibility = ViewStates.Gone;
            }

            if(ShowCancel)
            {
                RelativeLayout cancelLayout = view.FindViewById<RelativeLayout>(Resource.Id.cancelLayout);
                cancelLayout.Visibility = ViewStates.Visible;
            }

            return view;
        }

        /// <summary>
        /// Fields are emptied on every resume, before base.OnResume, so typed passwords do not
        /// survive leaving and returning to the screen.
        /// </summary>
        public override void OnResume()
        {
            currentEditText.Text = "";
            newEditText.Text = "";
            confirmEditText.Text = "";

            base.OnResume();
        }

        /// <summary>
        /// Validates password fields, then calls the web service to update the password, then goes back to the previous screen
        /// </summary>
        public async void UpdatePassword()
        {
            //Check to make sure the new password meets the minimum length
            if (newEditText.Text.Length < int.Parse(initialResponse.MinimumPasswordLength))
            {
                // Length is counted in UTF-16 chars; e.g. a minimum of "8" with seven characters
                // typed stops here, and a non-numeric minimum throws from int.Parse.
                Toast.MakeText(Activity, "Your new password doesn't meet the minimum length. Refer to the password requirements.", ToastLength.Long).Show();

                return;
            }

            //Check to make sure that their confirm password matches
            if (newEditText.Text != confirmEditText.Text)
            {
                // The comparison is ordinal and case-sensitive, so "Abc1" and "abc1" do not match.
                Toast.MakeText(Activity, "Your confirm password doesn't match the new password.", ToastLength.Long).Show();

                return;
            }

            //Make sure they aren't trying to use the same password
            if (newEditText.Text == currentEditText.Text)
            {
                // When the current field is hidden it holds "", so this only fires for an empty
                // new password, which the length check already blocks unless the minimum is 0.
                Toast.MakeText(Activity, "Your old and new passwords are the same. You must change your password.", ToastLength.Long).Show();

                return;
            }

            //Show the progress dialog
            ((LoggedInActivity)Activity).ShowProgressDialog("Processing...");

            //Call the web service to update the password
            string oldPass = currentEditText.Text;
            // Copied into locals so the background task works on plain strings rather than reading
            // the EditText widgets off the UI thread.
            string newPass = newEditText.Text;

            // The await resumes on the UI thread, so the dialog, toasts and field resets after it
            // may touch views.
            var response = await Task.Run(() => TransactionManager.ChangePassword(oldPass, newPass));

            //Hide the progress dialog
            ((LoggedInActivity)Activity).HideProgressDialog();

            //Check response for null if there was an exception, otherwise alert and return if there was an error
            if (response == null)
            {
                // A null response is treated as a failed call, and the fields are left as typed.
                Toast.MakeText(Activity, "There was an error changing your password. Please try again.", ToastLength.Long).Show();
            }
            else if (response.Success)
            {
                // The success toast appends the message from the initial response, not from the
                // change call's response.
                Toast.MakeText(Activity, "Success! " + initialResponse.Message, ToastLength.Long).Show();

                // The setting is stored as the string "False".
                Settings.Instance.DisplayChangePassword = false.ToString();

                //Go back to settings screen, or on to login
                GoBack();
            }
            else
            {
                // All three fields are emptied so the user re-enters every password after a
                // rejected change.
                Toast.MakeText(Activity, "Error: " + response.Message, ToastLength.Long).Show();

                currentEditText.Text = "";
                newEditText.Text = "";
                confirmEditText.Text = "";
            }
        }

    }
}
