/*
 * Drives the logged-in settings screen: it inflates one layout, colours it for the current theme
 * and wires every row to a handler. Four login switches (full, PIN, swipe, biometric) are kept
 * mutually exclusive and mirror Settings.Instance.LoginMethod codes "0" to "3", with SavePin and
 * the PIN or swipe screens persisting a choice and SetRadioButton pulling the switches back to the
 * stored code. Most other rows open a child fragment over the screen, often after a multi-key
 * challenge fetched for that screen. Opening such a fragment pushes its hide method onto
 * LoggedInActivity.BackActions and closing it pops the last entry, so opens and closes must pair
 * in last-in, first-out order. Dark mode, push registration through a Firebase token, snap
 * balance, the device nickname and a log-file message are handled here as well.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Biometric;
using AndroidX.Fragment.App;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Debug = System.Diagnostics.Debug;
using AlertDialog = Android.App.AlertDialog;
using Firebase.Messaging;
using Build = Android.OS.Build;
using System.Runtime.InteropServices;

namespace AndroidMobileBanking
{
    /// <summary>
    /// Implements the Play services IOnCompleteListener only so that FirebaseMessaging.GetToken can
    /// report back to OnComplete. The child-fragment fields are created the first time their screen
    /// is opened and are then reused while the view lives, except the change-password, challenge
    /// and projects fragments, which are rebuilt on each open.
    /// </summary>
    public class SettingsFragment : AndroidX.Fragment.App.Fragment, Android.Gms.Tasks.IOnCompleteListener
    {
        /// <summary>
        /// Held so the matching Hide method can remove the same instance it added; OnDestroyView
        /// drops these references, so a later view builds fresh fragments.
        /// </summary>
        private PinFragment pinFragment;
        private SwipeFragment swipeFragment;
        private ChangePasswordFragment changePasswordFragment;
        private ChangeUserIDFragment changeUserIDFragment;
        private ChangeEmailFragment changeEmailFragment;
        private TwoStepVerificationFragment twoStepVerificationFragment;
        private ChangeAddressFragment changeAddressFragment;
        private ChangeMobilePhoneFragment changeMobilePhoneFragment;
        private ChooseStartScreenFragment chooseStartScreenFragment;
        private AccountNicknamesFragment accountNicknamesFragment;
        private AccountHideShowFragment accountHideShowFragment;
        private ProjectsListFragment projectsFragment;
        private EditBillPayContactInformationFragment editBillPayContactInformationFragment;

        /// <summary>
        /// Root of the inflated layout. FlipDarkMode, OnDestroyView and the Show methods that add
        /// into mainView.Id all read it, so none of them may run after OnDestroyView sets it to
        /// null.
        /// </summary>
        private View mainView { get; set; }
        /// <summary>
        /// Assigned as the last step of OnCreateView; the challenge-based Show methods make it
        /// visible while the challenge request runs and hide it on both branches.
        /// </summary>
        private ProgressBar progressBar { get; set; }
        private Switch fullSwitch;
        private Switch pinSwitch;
        private Switch swipeSwitch;
        private Switch biometricSwitch;
        private View swipeLineView;
        private TextView bioTextView;
        private EditText nickNameEditText;
        private TextView startScreenValue;
        /// <summary>
        /// Replaced by a new instance on every ShowChallengeFragment; the Show methods set its
        /// SuccessGoToScreen only after that call has committed it synchronously.
        /// </summary>
        private ChallengeFragment challengeFragment { get; set; }
        /// <summary>
        /// rl is the container that the PIN, swipe, change-password, change-user-ID and
        /// mobile-phone fragments are added into; innerRL is the settings content that ShowPin and
        /// ShowSwipe hide while their screens are up.
        /// </summary>
        private RelativeLayout rl;
        private RelativeLayout innerRL;

        #region Lifecycle

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Handlers are attached before the initial switch states are applied, so the switch picked
        /// from LoginMethod runs its own handler once during setup. For code "0" that handler saves
        /// a null PIN again and clears Username; for "1" to "3" the handlers see LoginMethod
        /// already matching and open nothing and save nothing.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment manager attaches the returned view to its
            // container itself.
            mainView = inflater.Inflate(Resource.Layout.SettingsFragmentLayout, container, false);

            rl = mainView.FindViewById<RelativeLayout>(Resource.Id.secondaryRelativeLayout);
            innerRL = mainView.FindViewById<RelativeLayout>(Resource.Id.rl);

            innerRL.SetBackgroundColor(Colors.ScreenBackgroundColor);

            RelativeLayout headerRelativeLayout = mainView.FindViewById<RelativeLayout>(Resource.Id.headerRelativeLayout);
            // Header colours come from configuration strings in Settings and are parsed on each
            // view creation, so a new value applies the next time this screen is built.
            headerRelativeLayout.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));

            TextView headerLabel = mainView.FindViewById<TextView>(Resource.Id.headerLabel);
            headerLabel.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));

            ImageButton menuButton = mainView.FindViewById<ImageButton>(Resource.Id.menuButton);
            // Clearing focus first fires the nickname FocusChange handler, so a nickname edited
            // but not yet saved is sent to the server before the menu opens.
            menuButton.Click += delegate
            {
                nickNameEditText.ClearFocus();
                ((LoggedInActivity)Activity).ShowMenu();
            };

            // bool.Parse accepts only "true" or "false" in any casing and throws FormatException
            // for anything else, including null, which would abort view creation.
            if (!bool.Parse(Settings.Instance.HeaderIconsLight))
            {
                menuButton.SetImageResource(Resource.Drawable.hamburguerDark);
            }

            // The same labels are recoloured in FlipDarkMode; a label added to one list and not
            // the other keeps its old colour after a theme switch.
            mainView.FindViewById<TextView>(Resource.Id.label).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.loginLabel).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.pinLabel).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.swipeLabel).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.BioLabel).SetTextColor(Colors.AccountCellTextColor);
            fullSwitch = mainView.FindViewById<Switch>(Resource.Id.FullSwitch);
            pinSwitch = mainView.FindViewById<Switch>(Resource.Id.PinSwitch);
            swipeSwitch = mainView.FindViewById<Switch>(Resource.Id.swipeSwitch);
            biometricSwitch = mainView.FindViewById<Switch>(Resource.Id.biometricSwitch);

            mainView.FindViewById<TextView>(Resource.Id.passwordLabel).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.changeUserID).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.twoStepLabel).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.updateDescriptionLabel).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.changeEmailDescription).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.changeAddressDescription).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.changePhoneDescription).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.updateBillPayContactInformationDescriptionLabel).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.nicknamesHeaderView).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<EditText>(Resource.Id.nickNameEditText).SetTextColor(Colors.DescriptionSecondaryTextColor);
            mainView.FindViewById<TextView>(Resource.Id.startScreenHeaderView).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.startScreenValue).SetTextColor(Colors.DescriptionSecondaryTextColor);
            mainView.FindViewById<TextView>(Resource.Id.changeBillPayContactInformation).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.accountNicknamesLabel).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.hideShowAccountLabel).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.pushNotificationsLabel).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.snapBalanceLabel).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.darkModeLabel).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.devicesSettingsLabel).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.userSettingsHeaderView).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.devicesSettingsDescription).SetTextColor(Colors.DescriptionSecondaryTextColor);
            mainView.FindViewById<TextView>(Resource.Id.offersAndAgreementsLabel).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.messageUSLabel).SetTextColor(Colors.AccountCellTextColor);

            // Only the dark case is applied at creation; FlipDarkMode sets both the dark and the
            // gradient drawables when the theme changes while the screen is open.
            if (Colors.IsDarkMode)
            {

                mainView.FindViewById<RelativeLayout>(Resource.Id.fullLayout).SetBackgroundResource(Resource.Drawable.darkModeButton);
                mainView.FindViewById<RelativeLayout>(Resource.Id.layoutLL).SetBackgroundResource(Resource.Drawable.darkModeButton);
                mainView.FindViewById<ImageView>(Resource.Id.IndicatorArrow2).SetImageResource(Resource.Drawable.rightArrow_dark);
                mainView.FindViewById<RelativeLayout>(Resource.Id.layout2).SetBackgroundResource(Resource.Drawable.darkModeButton);
                mainView.FindViewById<ImageView>(Resource.Id.IndicatorArrow8).SetImageResource(Resource.Drawable.rightArrow_dark);
                mainView.FindViewById<RelativeLayout>(Resource.Id.layout3).SetBackgroundResource(Resource.Drawable.darkModeButton);
                mainView.FindViewById<RelativeLayout>(Resource.Id.layoutS).SetBackgroundResource(Resource.Drawable.darkModeButton);
                mainView.FindViewById<ImageView>(Resource.Id.IndicatorArrow4).SetImageResource(Resource.Drawable.rightArrow_dark);
                mainView.FindViewById<ImageView>(Resource.Id.IndicatorArrow3).SetImageResource(Resource.Drawable.rightArrow_dark);
                mainView.FindViewById<RelativeLayout>(Resource.Id.layout).SetBackgroundResource(Resource.Drawable.darkModeButton);
                mainView.FindViewById<RelativeLayout>(Resource.Id.layout8).SetBackgroundResource(Resource.Drawable.darkModeButton);
                mainView.FindViewById<RelativeLayout>(Resource.Id.layout5).SetBackgroundResource(Resource.Drawable.darkModeButton);
                mainView.FindViewById<RelativeLayout>(Resource.Id.layout6).SetBackgroundResource(Resource.Drawable.darkModeButton);
                mainView.FindViewById<RelativeLayout>(Resource.Id.layout13).SetBackgroundResource(Resource.Drawable.darkModeButton);
                mainView.FindViewById<RelativeLayout>(Resource.Id.layout7).SetBackgroundResource(Resource.Drawable.darkModeButton);
                mainView.FindViewById<ImageView>(Resource.Id.IndicatorArrow12).SetImageResource(Resource.Drawable.rightArrow_dark);
                mainView.FindViewById<ImageView>(Resource.Id.IndicatorArrow12).SetImageResource(Resource.Drawable.rightArrow_dark);
                mainView.FindViewById<ImageView>(Resource.Id.IndicatorArrow5).SetImageResource(Resource.Drawable.rightArrow_dark);
                mainView.FindViewById<RelativeLayout>(Resource.Id.layout9).SetBackgroundResource(Resource.Drawable.darkModeButton);
                mainView.FindViewById<ImageView>(Resource.Id.IndicatorArrow9).SetImageResource(Resource.Drawable.rightArrow_dark);
                mainView.FindViewById<RelativeLayout>(Resource.Id.layout12).SetBackgroundResource(Resource.Drawable.darkModeButton);
                mainView.FindViewById<ImageView>(Resource.Id.IndicatorArrow11).SetImageResource(Resource.Drawable.rightArrow_dark);
            }

            // Turning full login on unchecks the other three switches; each of their handlers then
            // takes its else branch, sees fullSwitch checked and does nothing. The null PIN is
            // saved on a thread-pool thread, and LoginMethod and Username change only after the
            // save returns true.
            fullSwitch.CheckedChange += async (sender, e) =>
            {
                if (fullSwitch.Checked)
                {
                    pinSwitch.Checked = false;
                    swipeSwitch.Checked = false;
                    biometricSwitch.Checked = false;
                    bool success = await Task.Run(() => DataAccess.TransactionManager.SavePin(null));

                    if (success)
                    {
                        Settings.Instance.LoginMethod = "0";
                        Settings.Instance.Username = "";
                    }
                    else
                    {
                        // LoginMethod still holds the previous code here, so SetRadioButton turns
                        // the previously stored switch back on and full login off again.
                        SetRadioButton();
                        Toast.MakeText(Activity, "There was an error saving your choice, please try again.", ToastLength.Long).Show();
                    }
                }
                else
                {
                    // Keeps one switch always on. Example: full is on and the user taps it off;
                    // the other three are off, so it is set back on, which reruns this handler
                    // with Checked true and saves the null PIN again. When another switch turns on
                    // first, that switch is already checked when this runs, so nothing is
                    // restored.
                    if (!pinSwitch.Checked && !swipeSwitch.Checked && !biometricSwitch.Checked)
                    {
                        fullSwitch.Checked = true;
                    }
                }
            };

            // Opens the PIN entry screen only when PIN is not already the stored method, so
            // setting the switch from the stored code, in setup or SetRadioButton, does not reopen
            // it. This handler never writes LoginMethod; HidePin calls SetRadioButton, so the
            // switches end up matching whatever LoginMethod holds when the PIN screen closes.
            pinSwitch.CheckedChange += (sender, e) =>
            {
                if (pinSwitch.Checked)
                {
                    fullSwitch.Checked = false;
                    swipeSwitch.Checked = false;
                    biometricSwitch.Checked = false;

                    if (Settings.Instance.LoginMethod != "1")
                    {
                        ShowPin(rl);
                    }
                }
                else
                {
                    // Same rule as the full-login switch: switching off the only selected method
                    // puts it back on.
                    if (!fullSwitch.Checked && !swipeSwitch.Checked && !biometricSwitch.Checked)
                    {
                        pinSwitch.Checked = true;
                    }
                }
            };

            // Mirrors the PIN switch with code "2" and the swipe screen; HideSwipe resyncs the
            // switches from LoginMethod after the swipe screen closes.
            swipeSwitch.CheckedChange += (sender, e) =>
            {
                if (swipeSwitch.Checked)
                {
                    pinSwitch.Checked = false;
                    fullSwitch.Checked = false;
                    biometricSwitch.Checked = false;

                    if (Settings.Instance.LoginMethod != "2")
                    {
                        ShowSwipe(rl);
                    }
                }
                else
                {
                    if (!pinSwitch.Checked && !fullSwitch.Checked && !biometricSwitch.Checked)
                    {
                        swipeSwitch.Checked = true;
                    }
                }
            };

            // Captured before CheckFingerprintAvailable runs, since that method shows or hides
            // these two views together with the biometric switch.
            swipeLineView = mainView.FindViewById<View>(Resource.Id.swipeLine);
            bioTextView = mainView.FindViewById<TextView>(Resource.Id.BioLabel);

            // Unchecking the other switches first means their handlers see this switch checked and
            // leave it alone, before the GUID PIN is saved.
            biometricSwitch.CheckedChange += async (sender, e) =>
            {
                if (biometricSwitch.Checked)
                {
                    pinSwitch.Checked = false;
                    fullSwitch.Checked = false;
                    swipeSwitch.Checked = false;

                    // Biometric login keeps a random GUID as the stored PIN. The value is written
                    // to Settings only after the save succeeds, and only when biometrics is not
                    // already the stored method.
                    if (Settings.Instance.LoginMethod != "3")
                    {
                        string newPin = Guid.NewGuid().ToString();

                        // The save runs on a thread pool thread; the Settings writes after the
                        // await happen only on success, so a failed save leaves the previous code
                        // in LoginMethod for SetRadioButton to restore.
                        bool success = await Task.Run(() => DataAccess.TransactionManager.SavePin(newPin));

                        if (success)
                        {
                            Settings.Instance.Pin = newPin;
                            Settings.Instance.LoginMethod = "3";
                            Settings.Instance.Username = DataAccess.TransactionManager.UserName;
                        }
                        else
                        {
                            SetRadioButton();
                            Toast.MakeText(Activity, "There was an error saving your choice, please try again.", ToastLength.Long).Show();
                        }
                    }
                }
                else
                {
                    // Same rule as the other login switches: the last selected method cannot be
                    // switched off directly.
                    if (!pinSwitch.Checked && !swipeSwitch.Checked && !fullSwitch.Checked)
                    {
                        biometricSwitch.Checked = true;
                    }
                }
            };

            // Runs before the initial state is applied so the biometric row is already shown or
            // hidden; with code "3" stored on a device that fails the check, the switch is still
            // set checked while its row is hidden.
            CheckFingerprintAvailable();

            // Any value other than "0" to "3", including null, matches no case and leaves all four
            // switches off.
            switch (Settings.Instance.LoginMethod)
            {
                case "0":
                    fullSwitch.Checked = true;
                    break;
                case "1":
                    pinSwitch.Checked = true;
                    break;
                case "2":
                    swipeSwitch.Checked = true;
                    break;
                case "3":
                    biometricSwitch.Checked = true;
                    break;
            }

            Button passwordButton = mainView.FindViewById<Button>(Resource.Id.passwordButton);
            // ShowChangePassword manages its own challenge and progress display, so the click only
            // starts it and returns.
            passwordButton.Click += async delegate
            {
                ShowChangePassword();
            };

            Button changeUserIDButton = mainView.FindViewById<Button>(Resource.Id.changeUserIDButton);
            changeUserIDButton.Click += async delegate
            {
                ShowChangeUserID();
            };

            RelativeLayout twoStepVerificationLayout = mainView.FindViewById<RelativeLayout>(Resource.Id.layout3);
            // The whole two-step row, layout3, is removed from the flow when the session reports
            // the feature off.
            if (!DataAccess.TransactionManager.SessionData.TwoStepVerificationEnabled)
            {
                twoStepVerificationLayout.Visibility = ViewStates.Gone;
            }

            Button twoStepVerificationButton = mainView.FindViewById<Button>(Resource.Id.twoStepVerificationButton);
            twoStepVerificationButton.Click += delegate
            {
                ShowTwoStepVerification();
            };

            // Unlike the other rows, email changes are opened through
            // LoggedInActivity.ShowChangeEmail, not through a method of this fragment.
            Button emailButton = mainView.FindViewById<Button>(Resource.Id.emailButton);
            emailButton.Click += delegate
            {
                ((LoggedInActivity)Activity).ShowChangeEmail();
            };

            Button addressButton = mainView.FindViewById<Button>(Resource.Id.addressButton);
            TextView addressDescriptionView = mainView.FindViewById<TextView>(Resource.Id.changeAddressDescription);
            ImageView addressImageView = mainView.FindViewById<ImageView>(Resource.Id.IndicatorArrow3);
            addressButton.Click += delegate
            {
                ShowChangeAddress();
            };

            // Without the permission, the button, its description and its chevron are all set to
            // Gone, so the row takes no space.
            if (!Permissions.HasChangeAddressPermission())
            {
                addressButton.Visibility = ViewStates.Gone;
                addressDescriptionView.Visibility = ViewStates.Gone;
                addressImageView.Visibility = ViewStates.Gone;
            }

            Button mobilePhoneButton = mainView.FindViewById<Button>(Resource.Id.changeMobilePhoneButton);
            TextView mobilePhoneDescriptionView = mainView.FindViewById<TextView>(Resource.Id.changePhoneDescription);
            ImageView mobliePhoneImageView = mainView.FindViewById<ImageView>(Resource.Id.mobilePhoneChevron);
            View projectButtonLineView = mainView.FindViewById<View>(Resource.Id.projectsButtonLine);
            mobilePhoneButton.Click += delegate
            {
                ShowChangeMobilePhone();
            };

            // The projectsButtonLine divider is hidden together with the mobile-phone row.
            if (!Permissions.HasChangeMobilePhonePermission())
            {
                mobilePhoneButton.Visibility = ViewStates.Gone;
                mobilePhoneDescriptionView.Visibility = ViewStates.Gone;
                mobliePhoneImageView.Visibility = ViewStates.Gone;
                projectButtonLineView.Visibility = ViewStates.Gone;
            }

            Button billPayContactInformationButton = mainView.FindViewById<Button>(Resource.Id.changeBillPayContactInformationButton);
            TextView billPayContactInformationDescriptionView = mainView.FindViewById<TextView>(Resource.Id.updateBillPayContactInformationDescriptionLabel);
            ImageView billPayContactInformationImageView = mainView.FindViewById<ImageView>(Resource.Id.billPayContactInformationChevron);
            billPayContactInformationButton.Click += delegate
            {
                ShowEditBillPayContactInformation();
            };

            // Same pattern as the address and phone rows: button, description and chevron are
            // removed when the permission check fails.
            if (!Permissions.HasBillPayContactInformationPermission())
            {
                billPayContactInformationButton.Visibility = ViewStates.Gone;
                billPayContactInformationDescriptionView.Visibility = ViewStates.Gone;
                billPayContactInformationImageView.Visibility = ViewStates.Gone;

            }

            nickNameEditText = mainView.FindViewById<EditText>(Resource.Id.nickNameEditText);
            // The filter caps typed or pasted text at 30 characters; the current nickname from
            // session data is shown as the starting value.
            nickNameEditText.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(30) });
            nickNameEditText.ClearFocus();
            nickNameEditText.Text = DataAccess.TransactionManager.SessionData.DeviceNickname;
            // The save happens on blur, not per keystroke. Example: the session holds "Phone", the
            // user types "Work" and taps the menu; ClearFocus fires this with HasFocus false and
            // UpdateNickname("Work") runs on the thread pool. Nothing is sent when the session
            // nickname is null, unchanged or the user is logged out.
            nickNameEditText.FocusChange += async (sender, e) =>
            {
                if (!e.HasFocus)
                {
                    if (DataAccess.TransactionManager.SessionData.DeviceNickname != null
                        && DataAccess.TransactionManager.SessionData.DeviceNickname != nickNameEditText.Text
                        && DataAccess.TransactionManager.LoggedIn)
                    {
                        bool result = await Task.Run(() => DataAccess.TransactionManager.UpdateNickname(nickNameEditText.Text));
                        if (result)
                        {
                            // The await can finish after the fragment has been detached, when
                            // Activity is null; toasts are skipped then.
                            if (Activity != null)
                            {
                                Toast.MakeText(Activity, "Your device name has been updated.", ToastLength.Long).Show();
                            }
                        }
                        else
                        {
                            if (Activity != null)
                            {
                                Toast.MakeText(Activity, "There was an error updating your devive name, please try again.", ToastLength.Long).Show();
                                // On failure the field is reset to the session value so the screen
                                // does not show a name the server rejected.
                                nickNameEditText.Text = DataAccess.TransactionManager.SessionData.DeviceNickname;
                            }
                        }
                    }
                }
            };

            ImageView nickNameCopyImageView = mainView.FindViewById<ImageView>(Resource.Id.nickNameCopyImageView);
            // Invisible rather than Gone, so the icon still occupies its space in the row.
            nickNameCopyImageView.Visibility = ViewStates.Invisible;

            startScreenValue = mainView.FindViewById<TextView>(Resource.Id.startScreenValue);
            // SetStartScreen keeps this label and Settings.Instance.StartScreen in step after a
            // choice is made.
            startScreenValue.Text = Settings.Instance.StartScreen;
            Button startScreenButton = mainView.FindViewById<Button>(Resource.Id.startScreenButton);
            startScreenButton.Click += delegate
            {
                ShowChooseStartScreen();
            };

            Button accountNicknamesButton = mainView.FindViewById<Button>(Resource.Id.accountNicknamesButton);
            accountNicknamesButton.Click += delegate
            {
                ShowAccountNicknames();
            };

            Button hideShowAccountButton = mainView.FindViewById<Button>(Resource.Id.hideShowAccountButton);
            hideShowAccountButton.Click += delegate
            {
                ShowHideShowAccount();
            };

            // Enabled and Checked are set before the CheckedChange handler is attached, so loading
            // the screen never registers or deletes a push device.
            Switch pushNotificationsSwitch = mainView.FindViewById<Switch>(Resource.Id.pushNotificationsSwitch);
            pushNotificationsSwitch.Enabled = bool.Parse(Settings.Instance.FirebasePushEnabled);
            pushNotificationsSwitch.Checked = DataAccess.TransactionManager.HasFirebaseToken(Settings.Instance.DeviceID);

            pushNotificationsSwitch.CheckedChange += (object sender, Switch.CheckedChangeEventArgs e) =>
            {
                if (pushNotificationsSwitch.Checked)
                {
                    // With no cached token the token is fetched asynchronously and OnComplete
                    // finishes the registration; with a cached one, registration runs at once on
                    // the calling thread.
                    if (string.IsNullOrWhiteSpace(Settings.Instance.FirebaseToken))
                    {
                        FirebaseMessaging.Instance.GetToken().AddOnCompleteListener(this);
                    }
                    else
                    {
                        bool success = DataAccess.TransactionManager.RegisterForPushNotifications(Settings.Instance.FirebaseToken, Build.Model, Build.VERSION.Release, Settings.Instance.DeviceID);

                        if (success)
                        {
                            // From API level 33 the POST_NOTIFICATIONS permission is requested at
                            // run time with request code 8; this is done only on the cached-token
                            // path and only after the registration returns true.
                            if ((int)Build.VERSION.SdkInt >= 33)
                            {
                                Activity.RequestPermissions(new string[] { Android.Manifest.Permission.PostNotifications }, 8);
                            }
                        }
                    }
                }
                else
                {
                    // Turning the switch off removes the server push entry for this DeviceID and
                    // leaves the cached token in place.
                    DataAccess.TransactionManager.DeletePushDevice(Settings.Instance.DeviceID);
                }
            };

            Switch snapBalanceSwitch = mainView.FindViewById<Switch>(Resource.Id.snapBalanceSwitch);

            // Checked only when both the local setting and the session flag are true; it is
            // assigned before the handler is attached, so this does not call the server.
            snapBalanceSwitch.Checked = bool.Parse(Settings.Instance.SnapBalanceEnabled) && DataAccess.TransactionManager.SessionData.SnapBalanceEnabled;

            snapBalanceSwitch.CheckedChange += (sender, e) =>
            {
                if (snapBalanceSwitch.Checked)
                {
                    // Unchecking here reruns this handler with Checked false, which takes the else
                    // branch and stores "false" in SnapBalanceEnabled.
                    if (DataAccess.TransactionManager.SessionData.DisableViewAccounts)
                    {
                        Toast.MakeText(Activity, "You do not have the appropriate permissions.", ToastLength.Long).Show();
                        snapBalanceSwitch.Checked = false;
                    }
                    else
                    {
                        // Turning on updates the local setting, the server and the session flag;
                        // turning off changes only the local setting.
                        Settings.Instance.SnapBalanceEnabled = "true";
                        DataAccess.TransactionManager.TurnOnSnapBalances();
                        DataAccess.TransactionManager.SessionData.SnapBalanceEnabled = true;
                        Toast.MakeText(Activity, "Enabling this setting will display a snap balance button on the login screen.", ToastLength.Long).Show();
                    }
                }
                else
                {
                    Settings.Instance.SnapBalanceEnabled = "false";
                }
            };

            Switch darkModeSwitch = mainView.FindViewById<Switch>(Resource.Id.darkModeSwitch);
            Switch userDeviceSettingsSwitch = mainView.FindViewById<Switch>(Resource.Id.userDeviceSettingsSwitch);

            // DarkModeOption codes: "1" checks the dark-mode switch, "2" checks the follow-device
            // switch, "0" leaves both off. Both are set before their handlers are attached.
            if (Settings.Instance.DarkModeOption == "1")
            {
                darkModeSwitch.Checked = true;
            }
            if (Settings.Instance.DarkModeOption == "2")
            {
                userDeviceSettingsSwitch.Checked = true;
            }

            // Shared by both handlers through closure. When one handler unchecks the other switch,
            // the second handler runs with isFlipping true and returns at once, so the option is
            // written and FlipDarkMode runs only once per user tap.
            bool isFlipping = false;

            darkModeSwitch.CheckedChange += (sender, e) =>
            {
                if (!isFlipping)
                {
                    isFlipping = true;

                    // Example: follow-device is on and the user turns dark mode on; the other
                    // switch is cleared under the guard, the option becomes "1" and the screen is
                    // repainted.
                    if (userDeviceSettingsSwitch.Checked && darkModeSwitch.Checked)
                    {
                        userDeviceSettingsSwitch.Checked = false;
                        Settings.Instance.DarkModeOption = "1";
                        // Called after DarkModeOption is stored, so the repaint reads the Colors
                        // values for the newly stored option.
                        FlipDarkMode();
                        isFlipping = false;

                        return;
                    }
                    if (darkModeSwitch.Checked)
                    {
                        Settings.Instance.DarkModeOption = "1";
                        FlipDarkMode();
                        isFlipping = false;
                    }
                    else
                    {
                        // Turning dark mode off with follow-device also off stores "0", meaning
                        // neither option.
                        Settings.Instance.DarkModeOption = "0";
                        FlipDarkMode();
                        isFlipping = false;
                    }
                }
            };

            userDeviceSettingsSwitch.CheckedChange += (sender, e) =>
            {
                if (!isFlipping)
                {
                    isFlipping = true;

                    // Mirror of the dark-mode handler: turning follow-device on while dark mode is
                    // on clears dark mode and stores "2".
                    if (userDeviceSettingsSwitch.Checked && darkModeSwitch.Checked)
                    {
                        darkModeSwitch.Checked = false;
                        Settings.Instance.DarkModeOption = "2";
                        FlipDarkMode();
                        isFlipping = false;
                        return;
                    }

                    if (userDeviceSettingsSwitch.Checked)
                    {
                        Settings.Instance.DarkModeOption = "2";
                        FlipDarkMode();
                        isFlipping = false;
                    }
                    else
                    {
                        Settings.Instance.DarkModeOption = "0";
                        FlipDarkMode();
                        isFlipping = false;
                    }
                }
            };

            Button sendMessageButton = mainView.FindViewById<Button>(Resource.Id.sendMessageButton);
            // The dialog is stored on LoggedInActivity.alertDialog; only Yes sends the log, No
            // closes the dialog without action.
            sendMessageButton.Click += (sender, e) =>
            {
                ((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity)
                    .SetTitle("Are you sure?")
                    .SetMessage("Clicking Yes will send a log file of information from this app to your financial institution.")
                    .SetPositiveButton("Yes", (a, c) => 
                    {
                        SendMessage();
                    })
                    .SetNegativeButton("No", (a, c) => { })
                    .Show();
            };

            Button offersAntAgreementsButton = mainView.FindViewById<Button>(Resource.Id.offersAndAgreementsButton);
            offersAntAgreementsButton.Click += delegate
            {
                ShowOffersAndAgreements();
            };

            RelativeLayout offersAndAgreementsLayout = mainView.FindViewById<RelativeLayout>(Resource.Id.layout9);
            // The offers row, layout9, is removed when the permission check fails.
            if (!Permissions.HasOffersAndAgreementsPermission())
            {
                offersAndAgreementsLayout.Visibility = ViewStates.Gone;
            }

            // Assigned only after all handlers are installed; no handler that reads it can run
            // before the view is returned.
            progressBar = mainView.FindViewById<ProgressBar>(Resource.Id.progressBar);

            return mainView;
        }

        /// <summary>
        /// Called by the Firebase token task started from the push switch. Caching the token makes
        /// later toggles take the immediate-registration path. The registration result is not
        /// checked here and no notification permission is requested on this path.
        /// </summary>
        public void OnComplete(Android.Gms.Tasks.Task task)
        {
            // Result is read only when the task succeeded and returned a value.
            if (task.IsSuccessful && task.Result != null)
            {
                string pushToken = task.Result.ToString();
                Settings.Instance.FirebaseToken = pushToken;
                DataAccess.TransactionManager.RegisterForPushNotifications(Settings.Instance.FirebaseToken, Android.OS.Build.Model, Android.OS.Build.VERSION.Release, Settings.Instance.DeviceID);
            }
        }
        #endregion

        /// <summary>
        /// Drops references to the view, the switches and most child fragments after the base call;
        /// the Show methods, FlipDarkMode, SetRadioButton and SetStartScreen depend on these fields
        /// and must not run afterwards.
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();

            mainView.FindViewById<RelativeLayout>(Resource.Id.fullLayout).SetBackgroundResource(Color.Transparent);
            mainView.FindViewById<RelativeLayout>(Resource.Id.layoutLL).SetBackgroundResource(Color.Transparent);
            mainView.FindViewById<ImageView>(Resource.Id.IndicatorArrow2).SetImageResource(Color.Transparent);
            mainView.FindViewById<RelativeLayout>(Resource.Id.layoutS).SetBackgroundResource(Color.Transparent);
            mainView.FindViewById<ImageView>(Resource.Id.IndicatorArrow4).SetImageResource(Color.Transparent);
            mainView.FindViewById<ImageView>(Resource.Id.IndicatorArrow3).SetImageResource(Color.Transparent);
            mainView.FindViewById<RelativeLayout>(Resource.Id.layout).SetBackgroundResource(Color.Transparent);
            mainView.FindViewById<RelativeLayout>(Resource.Id.layout8).SetBackgroundResource(Color.Transparent);
            mainView.FindViewById<RelativeLayout>(Resource.Id.layout6).SetBackgroundResource(Color.Transparent);
            mainView.FindViewById<RelativeLayout>(Resource.Id.layout13).SetBackgroundResource(Color.Transparent);
            mainView.FindViewById<RelativeLayout>(Resource.Id.layout7).SetBackgroundResource(Color.Transparent);
            mainView.FindViewById<ImageView>(Resource.Id.IndicatorArrow12).SetImageResource(Color.Transparent);
            mainView.FindViewById<ImageView>(Resource.Id.IndicatorArrow5).SetImageResource(Color.Transparent);
            mainView.FindViewById<RelativeLayout>(Resource.Id.layout9).SetBackgroundResource(Color.Transparent);
            mainView.FindViewById<ImageView>(Resource.Id.IndicatorArrow9).SetImageResource(Color.Transparent);
            mainView.FindViewById<RelativeLayout>(Resource.Id.layout12).SetBackgroundResource(Color.Transparent);
            mainView.FindViewById<ImageView>(Resource.Id.IndicatorArrow11).SetImageResource(Color.Transparent);
            mainView = null;
            pinFragment = null;
            swipeFragment = null;
            changePasswordFragment = null;
            changeUserIDFragment = null;
            changeEmailFragment = null;
            changeAddressFragment = null;
            chooseStartScreenFragment = null;
            accountNicknamesFragment = null;
            fullSwitch = null;
            pinSwitch = null;
            swipeSwitch = null;
            biometricSwitch = null;
            swipeLineView = null;
            bioTextView = null;
            nickNameEditText = null;
            startScreenValue = null;
            rl = null;
            innerRL = null;
            // Requests an immediate full garbage collection once the references above have been
            // released.
            System.GC.Collect();
        }

        /// <summary>
        /// Repaints the screen from the current Colors values. Unlike the creation code it writes
        /// both the dark drawables and the light ButtonGradient and rightArrow drawables, so it
        /// works in either direction and can be called after every DarkModeOption change.
        /// </summary>
        public void FlipDarkMode()
        {
            innerRL.SetBackgroundColor(Colors.ScreenBackgroundColor);

            mainView.FindViewById<TextView>(Resource.Id.label).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.loginLabel).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.pinLabel).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.swipeLabel).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.BioLabel).SetTextColor(Colors.AccountCellTextColor);

            mainView.FindViewById<TextView>(Resource.Id.passwordLabel).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.changeUserID).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.twoStepLabel).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.updateDescriptionLabel).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.changeEmailDescription).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.changeAddressDescription).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.changePhoneDescription).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.updateBillPayContactInformationDescriptionLabel).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.nicknamesHeaderView).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<EditText>(Resource.Id.nickNameEditText).SetTextColor(Colors.DescriptionSecondaryTextColor);
            mainView.FindViewById<TextView>(Resource.Id.startScreenHeaderView).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.startScreenValue).SetTextColor(Colors.DescriptionSecondaryTextColor);
            mainView.FindViewById<TextView>(Resource.Id.changeBillPayContactInformation).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.accountNicknamesLabel).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.hideShowAccountLabel).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.pushNotificationsLabel).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.snapBalanceLabel).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.darkModeLabel).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.devicesSettingsLabel).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.userSettingsHeaderView).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.offersAndAgreementsLabel).SetTextColor(Colors.AccountCellTextColor);
            mainView.FindViewById<TextView>(Resource.Id.messageUSLabel).SetTextColor(Colors.AccountCellTextColor);

            if (Colors.IsDarkMode)
            {

                    mainView.FindViewById<RelativeLayout>(Resource.Id.fullLayout).SetBackgroundResource(Resource.Drawable.darkModeButton);
                    mainView.FindViewById<RelativeLayout>(Resource.Id.layoutLL).SetBackgroundResource(Resource.Drawable.darkModeButton);
                    mainView.FindViewById<ImageView>(Resource.Id.IndicatorArrow2).SetImageResource(Resource.Drawable.rightArrow_dark);
                    mainView.FindViewById<RelativeLayout>(Resource.Id.layout2).SetBackgroundResource(Resource.Drawable.darkModeButton);
                    mainView.FindViewById<ImageView>(Resource.Id.IndicatorArrow8).SetImageResource(Resource.Drawable.rightArrow_dark);
                    mainView.FindViewById<RelativeLayout>(Resource.Id.layout3).SetBackgroundResource(Resource.Drawable.darkModeButton);
                    mainView.FindViewById<ImageView>(Resource.Id.IndicatorArrow10).SetImageResource(Resource.Drawable.rightArrow_dark);
                    mainView.FindViewById<RelativeLayout>(Resource.Id.layoutS).SetBackgroundResource(Resource.Drawable.darkModeButton);
                    mainView.FindViewById<ImageView>(Resource.Id.IndicatorArrow4).SetImageResource(Resource.Drawable.rightArrow_dark);
                    mainView.FindViewById<ImageView>(Resource.Id.IndicatorArrow3).SetImageResource(Resource.Drawable.rightArrow_dark);
                    mainView.FindViewById<RelativeLayout>(Resource.Id.layout).SetBackgroundResource(Resource.Drawable.darkModeButton);
                    mainView.FindViewById<RelativeLayout>(Resource.Id.layout8).SetBackgroundResource(Resource.Drawable.darkModeButton);
                    mainView.FindViewById<RelativeLayout>(Resource.Id.layout5).SetBackgroundResource(Resource.Drawable.darkModeButton);
                    mainView.FindViewById<RelativeLayout>(Resource.Id.layout6).SetBackgroundResource(Resource.Drawable.darkModeButton);
                    mainView.FindViewById<RelativeLayout>(Resource.Id.layout13).SetBackgroundResource(Resource.Drawable.darkModeButton);
                    mainView.FindViewById<RelativeLayout>(Resource.Id.layout7).SetBackgroundResource(Resource.Drawable.darkModeButton);
                    mainView.FindViewById<ImageView>(Resource.Id.IndicatorArrow12).SetImageResource(Resource.Drawable.rightArrow_dark);
                    mainView.FindViewById<ImageView>(Resource.Id.IndicatorArrow5).SetImageResource(Resource.Drawable.rightArrow_dark);
                    mainView.FindViewById<RelativeLayout>(Resource.Id.layout9).SetBackgroundResource(Resource.Drawable.darkModeButton);
                    mainView.FindViewById<ImageView>(Resource.Id.IndicatorArrow9).SetImageResource(Resource.Drawable.rightArrow_dark);
                    mainView.FindViewById<RelativeLayout>(Resource.Id.layout12).SetBackgroundResource(Resource.Drawable.darkModeButton);
                    mainView.FindViewById<ImageView>(Resource.Id.IndicatorArrow11).SetImageResource(Resource.Drawable.rightArrow_dark);
            }
            else
            {
                mainView.FindViewById<RelativeLayout>(Resource.Id.fullLayout).SetBackgroundResource(Resource.Drawable.ButtonGradient);
                mainView.FindViewById<RelativeLayout>(Resource.Id.layoutLL).SetBackgroundResource(Resource.Drawable.ButtonGradient);
                mainView.FindViewById<ImageView>(Resource.Id.IndicatorArrow2).SetImageResource(Resource.Drawable.rightArrow);
                mainView.FindViewById<RelativeLayout>(Resource.Id.layout2).SetBackgroundResource(Resource.Drawable.ButtonGradient);
                mainView.FindViewById<ImageView>(Resource.Id.IndicatorArrow8).SetImageResource(Resource.Drawable.rightArrow);
                mainView.FindViewById<RelativeLayout>(Resource.Id.layout3).SetBackgroundResource(Resource.Drawable.ButtonGradient);
                mainView.FindViewById<ImageView>(Resource.Id.IndicatorArrow10).SetImageResource(Resource.Drawable.rightArrow);
                mainView.FindViewById<RelativeLayout>(Resource.Id.layoutS).SetBackgroundResource(Resource.Drawable.ButtonGradient);
                mainView.FindViewById<ImageView>(Resource.Id.IndicatorArrow4).SetImageResource(Resource.Drawable.rightArrow);
                mainView.FindViewById<ImageView>(Resource.Id.IndicatorArrow3).SetImageResource(Resource.Drawable.rightArrow);
                mainView.FindViewById<RelativeLayout>(Resource.Id.layout).SetBackgroundResource(Resource.Drawable.ButtonGradient);
                mainView.FindViewById<RelativeLayout>(Resource.Id.layout8).SetBackgroundResource(Resource.Drawable.ButtonGradient);
                mainView.FindViewById<RelativeLayout>(Resource.Id.layout5).SetBackgroundResource(Resource.Drawable.ButtonGradient);
                mainView.FindViewById<RelativeLayout>(Resource.Id.layout6).SetBackgroundResource(Resource.Drawable.ButtonGradient);
                mainView.FindViewById<RelativeLayout>(Resource.Id.layout13).SetBackgroundResource(Resource.Drawable.ButtonGradient);
                mainView.FindViewById<RelativeLayout>(Resource.Id.layout7).SetBackgroundResource(Resource.Drawable.ButtonGradient);
                mainView.FindViewById<ImageView>(Resource.Id.IndicatorArrow12).SetImageResource(Resource.Drawable.rightArrow);
                mainView.FindViewById<ImageView>(Resource.Id.IndicatorArrow5).SetImageResource(Resource.Drawable.rightArrow);
                mainView.FindViewById<RelativeLayout>(Resource.Id.layout9).SetBackgroundResource(Resource.Drawable.ButtonGradient);
                mainView.FindViewById<ImageView>(Resource.Id.IndicatorArrow9).SetImageResource(Resource.Drawable.rightArrow);
                mainView.FindViewById<RelativeLayout>(Resource.Id.layout12).SetBackgroundResource(Resource.Drawable.ButtonGradient);
                mainView.FindViewById<ImageView>(Resource.Id.IndicatorArrow11).SetImageResource(Resource.Drawable.rightArrow);
            }
        }

        #region Network Calls

        /// <summary>
        /// innerRL is hidden so only the PIN screen shows inside rl. The PinFragment is created
        /// once with HidePin as its close callback and reused on later opens. No BackActions entry
        /// is pushed here, unlike most other screens in this class.
        /// </summary>
        public void ShowPin(RelativeLayout rl)
        {
            innerRL.Visibility = ViewStates.Invisible;
            if (pinFragment == null)
            {
                pinFragment = new PinFragment(HidePin);
            }
            FragmentTransaction transaction = FragmentManager.BeginTransaction();
            transaction.Add(rl.Id, pinFragment, "pinFragment");
            transaction.Commit();
        }

        /// <summary>
        /// Restores the settings content, removes the PIN screen, then resyncs the switches with
        /// LoginMethod; if the PIN was not saved, the previously stored method's switch comes back
        /// on.
        /// </summary>
        public void HidePin()
        {
            innerRL.Visibility = ViewStates.Visible;
            FragmentTransaction transaction = FragmentManager.BeginTransaction();
            transaction.Remove(pinFragment);
            transaction.Commit();
            SetRadioButton();
        }

        public void ShowSwipe(RelativeLayout rl)
        {
            // The soft keyboard is closed first, using the nickname field's window token, so it
            // does not cover the swipe screen.
            InputMethodManager inputManager = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
            inputManager.HideSoftInputFromWindow(nickNameEditText.WindowToken, 0);

            innerRL.Visibility = ViewStates.Invisible;
            if (swipeFragment == null)
            {
                swipeFragment = new SwipeFragment(HideSwipe);
            }
            FragmentTransaction transaction = FragmentManager.BeginTransaction();
            transaction.Add(rl.Id, swipeFragment, "swipeFragment");
            transaction.Commit();
        }

        /// <summary>
        /// Same as HidePin: after removing the swipe screen the switches are reset from the stored
        /// LoginMethod.
        /// </summary>
        public void HideSwipe()
        {
            innerRL.Visibility = ViewStates.Visible;
            FragmentTransaction transaction = FragmentManager.BeginTransaction();
            transaction.Remove(swipeFragment);
            transaction.Commit();
            SetRadioButton();
        }

        /// <summary>
        /// Fetches the challenge list for the password screen on the thread pool. A non-empty list
        /// shows a ChallengeFragment whose success callback removes it and calls this method again,
        /// which fetches the list once more, so the password screen opens only when that call
        /// returns null or empty. This pattern repeats in the other challenge-based Show methods.
        /// </summary>
        public async void ShowChangePassword()
        {
            progressBar.Visibility = ViewStates.Visible;
            List<DeviceBanking.DTO.MultiKeyInput> challenges = await Task.Run(() => DataAccess.TransactionManager.GetMultiKeyChallengeForScreen(DeviceBanking.DTO.Screen.EPasswordSettingsPage));

            if (challenges != null && challenges.Count > 0)
            {
                ShowChallengeFragment();
                challengeFragment.SuccessGoToScreen = () =>
                {
                    HideChallengeFragment();
                    ShowChangePassword();
                };
                challengeFragment.LoadMultiKeyInputs(challenges);
                challengeFragment.ProcessInputs();
                progressBar.Visibility = ViewStates.Gone;
            }
            else
            {
                progressBar.Visibility = ViewStates.Gone;

                ((LoggedInActivity)Activity).ShowProgressDialog("Processing...");
                // NeedChangePassword is awaited before the fragment is built, and a new
                // ChangePasswordFragment is created on each open with that response.
                DeviceBanking.DTO.ChangePasswordResponse response = await Task.Run(() => DataAccess.TransactionManager.NeedChangePassword());

                changePasswordFragment = new ChangePasswordFragment(HideChangePassword, response, true);

                FragmentTransaction ft = FragmentManager.BeginTransaction();
                ((LoggedInActivity)Activity).BackActions.Add(HideChangePassword);
                ft.Add(rl.Id, changePasswordFragment, "changePassword");
                ft.Commit();
                ((LoggedInActivity)Activity).HideProgressDialog();
            }
        }

        /// <summary>
        /// Same challenge flow as ShowChangePassword but with the change-user-ID screen; the
        /// fragment instance is reused across opens instead of being rebuilt.
        /// </summary>
        public async void ShowChangeUserID()
        {
            progressBar.Visibility = ViewStates.Visible;
            List<DeviceBanking.DTO.MultiKeyInput> challenges = await Task.Run(() => DataAccess.TransactionManager.GetMultiKeyChallengeForScreen(DeviceBanking.DTO.Screen.EChangeUserIDPage));

            if (challenges != null && challenges.Count > 0)
            {
                ShowChallengeFragment();
                challengeFragment.SuccessGoToScreen = () =>
                {
                    HideChallengeFragment();
                    ShowChangeUserID();
                };
                challengeFragment.LoadMultiKeyInputs(challenges);
                challengeFragment.ProcessInputs();
                progressBar.Visibility = ViewStates.Gone;
            }
            else
            {
                progressBar.Visibility = ViewStates.Gone;

                ((LoggedInActivity)Activity).ShowProgressDialog("Processing...");
                if (changeUserIDFragment == null)
                {
                    changeUserIDFragment = new ChangeUserIDFragment(HideChangeUserID);
                }

                FragmentTransaction ft = FragmentManager.BeginTransaction();
                ((LoggedInActivity)Activity).BackActions.Add(HideChangeUserID);
                ft.Add(rl.Id, changeUserIDFragment, "changeUserIDFragment");
                ft.Commit();
                ((LoggedInActivity)Activity).HideProgressDialog();
            }

        }

        /// <summary>
        /// Removes the last BackActions entry, assuming it is this screen's hide action; with an
        /// empty list RemoveAt(-1) throws ArgumentOutOfRangeException.
        /// </summary>
        public void HideChangeUserID()
        {
            FragmentTransaction transaction = FragmentManager.BeginTransaction();
            ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
            transaction.Remove(changeUserIDFragment);
            transaction.Commit();
        }

        public void HideChangePassword()
        {
            FragmentTransaction transaction = FragmentManager.BeginTransaction();
            ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
            transaction.Remove(changePasswordFragment);
            transaction.Commit();
        }

        /// <summary>
        /// Challenges come from EPasswordSettingsPage. This fragment is added into mainView.Id, not
        /// rl, and GoBack is reassigned on each open so the reused instance calls back to this
        /// fragment.
        /// </summary>
        public async void ShowTwoStepVerification()
        {
            progressBar.Visibility = ViewStates.Visible;
            List<DeviceBanking.DTO.MultiKeyInput> challenges = await Task.Run(() => DataAccess.TransactionManager.GetMultiKeyChallengeForScreen(DeviceBanking.DTO.Screen.EPasswordSettingsPage));

            if (challenges != null && challenges.Count > 0)
            {
                ShowChallengeFragment();
                challengeFragment.SuccessGoToScreen = () =>
                {
                    HideChallengeFragment();
                    ShowTwoStepVerification();
                };
                challengeFragment.LoadMultiKeyInputs(challenges);
                challengeFragment.ProcessInputs();
                progressBar.Visibility = ViewStates.Gone;
            }
            else
            {
                progressBar.Visibility = ViewStates.Gone;

                if (twoStepVerificationFragment == null)
                {
                    twoStepVerificationFragment = new TwoStepVerificationFragment();
                }

                twoStepVerificationFragment.GoBack = HideTwoStepVerification;

                FragmentTransaction ft = FragmentManager.BeginTransaction();
                ((LoggedInActivity)Activity).BackActions.Add(HideTwoStepVerification);
                ft.Add(mainView.Id, twoStepVerificationFragment, "twoStepVerificationFragment");
                ft.Commit();
            }
        }

        /// <summary>
        /// Pops the last BackActions entry and removes the two-step fragment, in the order the Show
        /// method pushed and added them.
        /// </summary>
        public void HideTwoStepVerification()
        {
            FragmentTransaction transaction = FragmentManager.BeginTransaction();
            ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
            transaction.Remove(twoStepVerificationFragment);
            transaction.Commit();
        }

        /// <summary>
        /// Same challenge flow with EPasswordSettingsPage; GoBack is reassigned each time before
        /// the reused fragment is added into mainView.Id.
        /// </summary>
        public async void ShowChangeEmail()
        {
            progressBar.Visibility = ViewStates.Visible;
            List<DeviceBanking.DTO.MultiKeyInput> challenges = await Task.Run(() => DataAccess.TransactionManager.GetMultiKeyChallengeForScreen(DeviceBanking.DTO.Screen.EPasswordSettingsPage));

            if (challenges != null && challenges.Count > 0)
            {
                ShowChallengeFragment();
                challengeFragment.SuccessGoToScreen = () =>
                {
                    HideChallengeFragment();
                    ShowChangeEmail();
                };
                challengeFragment.LoadMultiKeyInputs(challenges);
                challengeFragment.ProcessInputs();
                progressBar.Visibility = ViewStates.Gone;
            }
            else
            {
                progressBar.Visibility = ViewStates.Gone;

                if (changeEmailFragment == null)
                {
                    changeEmailFragment = new ChangeEmailFragment();
                }

                changeEmailFragment.GoBack = HideChangeEmail;

                FragmentTransaction ft = FragmentManager.BeginTransaction();
                ((LoggedInActivity)Activity).BackActions.Add(HideChangeEmail);
                ft.Add(mainView.Id, changeEmailFragment, "changeEmailFragment");
                ft.Commit();
            }
        }

        /// <summary>
        /// Uses the EChangeAddressPage challenge; the retry callback repeats the whole method,
        /// including the challenge fetch.
        /// </summary>
        public async void ShowChangeAddress()
        {
            progressBar.Visibility = ViewStates.Visible;
            List<DeviceBanking.DTO.MultiKeyInput> challenges = await Task.Run(() => DataAccess.TransactionManager.GetMultiKeyChallengeForScreen(DeviceBanking.DTO.Screen.EChangeAddressPage));

            if (challenges != null && challenges.Count > 0)
            {
                ShowChallengeFragment();
                challengeFragment.SuccessGoToScreen = () =>
                {
                    HideChallengeFragment();
                    ShowChangeAddress();
                };
                challengeFragment.LoadMultiKeyInputs(challenges);
                challengeFragment.ProcessInputs();
                progressBar.Visibility = ViewStates.Gone;
            }
            else
            {
                progressBar.Visibility = ViewStates.Gone;

                if (changeAddressFragment == null)
                {
                    changeAddressFragment = new ChangeAddressFragment();
                }

                changeAddressFragment.GoBack = HideChangeAddress;

                FragmentTransaction ft = FragmentManager.BeginTransaction();
                ((LoggedInActivity)Activity).BackActions.Add(HideChangeAddress);
                ft.Add(mainView.Id, changeAddressFragment, "changeAddressFragment");
                ft.Commit();
            }
        }

        /// <summary>
        /// No challenge step and nothing awaited: the progress dialog is shown and hidden around a
        /// single fragment commit into rl, with HideChangeMobilePhone given to the fragment at
        /// construction.
        /// </summary>
        public async void ShowChangeMobilePhone()
        {
            ((LoggedInActivity)Activity).ShowProgressDialog("Processing...");

            if (changeMobilePhoneFragment == null)
            {
                changeMobilePhoneFragment = new ChangeMobilePhoneFragment(HideChangeMobilePhone);
            }

            FragmentTransaction ft = FragmentManager.BeginTransaction();
            ((LoggedInActivity)Activity).BackActions.Add(HideChangeMobilePhone);
            ft.Add(rl.Id, changeMobilePhoneFragment, "changeMobilePhoneFragment");
            ft.Commit();
            ((LoggedInActivity)Activity).HideProgressDialog();
        }

        public void HideChangeMobilePhone()
        {
            FragmentTransaction transaction = FragmentManager.BeginTransaction();
            ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
            transaction.Remove(changeMobilePhoneFragment);
            transaction.Commit();
        }

        /// <summary>
        /// Opens without a challenge; GoBack is set on each open and the fragment is added into
        /// mainView.Id.
        /// </summary>
        public void ShowEditBillPayContactInformation()
        {

            if (editBillPayContactInformationFragment == null)
            {
                editBillPayContactInformationFragment = new EditBillPayContactInformationFragment();
            }

            editBillPayContactInformationFragment.GoBack = HideEditBillPayContactInformationFragment;

            FragmentTransaction ft = FragmentManager.BeginTransaction();
            ((LoggedInActivity)Activity).BackActions.Add(HideEditBillPayContactInformationFragment);
            ft.Add(mainView.Id, editBillPayContactInformationFragment, "editBillPayContactInformationFragment");
            ft.Commit();
        }

        public void HideEditBillPayContactInformationFragment()
        {
            FragmentTransaction transaction = FragmentManager.BeginTransaction();
            ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
            transaction.Remove(editBillPayContactInformationFragment);
            transaction.Commit();
        }

        public void HideChangeEmail()
        {
            FragmentTransaction transaction = FragmentManager.BeginTransaction();
            ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
            transaction.Remove(changeEmailFragment);
            transaction.Commit();
        }

        public void HideChangeAddress()
        {
            FragmentTransaction ft = FragmentManager.BeginTransaction();
            ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
            ft.Remove(changeAddressFragment);
            ft.Commit();
        }

        /// <summary>
        /// Both callbacks are reassigned on each open, so a reused fragment reports its choice to
        /// SetStartScreen and closes through HideChooseStartScreen.
        /// </summary>
        public void ShowChooseStartScreen()
        {
            if (chooseStartScreenFragment == null)
            {
                chooseStartScreenFragment = new ChooseStartScreenFragment();
            }

            chooseStartScreenFragment.GoBack = HideChooseStartScreen;
            chooseStartScreenFragment.SelectStartScreen = SetStartScreen;

            FragmentTransaction ft = FragmentManager.BeginTransaction();
            ((LoggedInActivity)Activity).BackActions.Add(HideChooseStartScreen);
            ft.Add(mainView.Id, chooseStartScreenFragment, "chooseStartScreenFragment");
            ft.Commit();
        }

        public void HideChooseStartScreen()
        {
            FragmentTransaction transaction = FragmentManager.BeginTransaction();
            ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
            transaction.Remove(chooseStartScreenFragment);
            transaction.Commit();
        }

        /// <summary>
        /// Stores the choice and updates the visible label; the label reference is null after
        /// OnDestroyView, so this must only be called while the view exists.
        /// </summary>
        public void SetStartScreen(string selectedStartScreen)
        {
            Settings.Instance.StartScreen = selectedStartScreen;
            startScreenValue.Text = selectedStartScreen;
        }

        /// <summary>
        /// Same challenge pattern with EPasswordSettingsPage; the nicknames fragment is reused and
        /// its GoBack refreshed on each open.
        /// </summary>
        public async void ShowAccountNicknames()
        {
            progressBar.Visibility = ViewStates.Visible;
            List<DeviceBanking.DTO.MultiKeyInput> challenges = await Task.Run(() => DataAccess.TransactionManager.GetMultiKeyChallengeForScreen(DeviceBanking.DTO.Screen.EPasswordSettingsPage));

            if (challenges != null && challenges.Count > 0)
            {
                ShowChallengeFragment();
                challengeFragment.SuccessGoToScreen = () =>
                {
                    HideChallengeFragment();
                    ShowAccountNicknames();
                };
                challengeFragment.LoadMultiKeyInputs(challenges);
                challengeFragment.ProcessInputs();
                progressBar.Visibility = ViewStates.Gone;
            }
            else
            {
                progressBar.Visibility = ViewStates.Gone;

                if (accountNicknamesFragment == null)
                {
                    accountNicknamesFragment = new AccountNicknamesFragment();
                }

                accountNicknamesFragment.GoBack = HideAccountNicknames;

                FragmentTransaction ft = FragmentManager.BeginTransaction();
                ((LoggedInActivity)Activity).BackActions.Add(HideAccountNicknames);
                ft.Add(mainView.Id, accountNicknamesFragment, "accountNicknamesFragment");
                ft.Commit();
            }
        }

        public void HideAccountNicknames()
        {
            FragmentTransaction transaction = FragmentManager.BeginTransaction();
            ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
            transaction.Remove(accountNicknamesFragment);
            transaction.Commit();
        }

        /// <summary>
        /// Same challenge pattern with EPasswordSettingsPage for the show or hide accounts screen,
        /// which is reused across opens.
        /// </summary>
        public async void ShowHideShowAccount()
        {
            progressBar.Visibility = ViewStates.Visible;
            List<DeviceBanking.DTO.MultiKeyInput> challenges = await Task.Run(() => DataAccess.TransactionManager.GetMultiKeyChallengeForScreen(DeviceBanking.DTO.Screen.EPasswordSettingsPage));

            if (challenges != null && challenges.Count > 0)
            {
                ShowChallengeFragment();
                challengeFragment.SuccessGoToScreen = () =>
                {
                    HideChallengeFragment();
                    ShowHideShowAccount();
                };
                challengeFragment.LoadMultiKeyInputs(challenges);
                challengeFragment.ProcessInputs();
                progressBar.Visibility = ViewStates.Gone;
            }
            else
            {
                progressBar.Visibility = ViewStates.Gone;

                if (accountHideShowFragment == null)
                {
                    accountHideShowFragment = new AccountHideShowFragment();
                }

                accountHideShowFragment.GoBack = HideAccountHideShow;

                FragmentTransaction ft = FragmentManager.BeginTransaction();
                ((LoggedInActivity)Activity).BackActions.Add(HideAccountHideShow);
                ft.Add(mainView.Id, accountHideShowFragment, "accountHideShowFragment");
                ft.Commit();
            }
        }

        public void HideAccountHideShow()
        {
            FragmentTransaction transaction = FragmentManager.BeginTransaction();
            ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
            transaction.Remove(accountHideShowFragment);
            transaction.Commit();
        }

        /// <summary>
        /// Uses ChildFragmentManager with CommitNow so the fragment is attached before the caller
        /// sets SuccessGoToScreen, loads the inputs and calls ProcessInputs; the Show methods
        /// depend on that order. The hide action is pushed first so the back action closes the
        /// challenge.
        /// </summary>
        public void ShowChallengeFragment()
        {
            challengeFragment = new ChallengeFragment();
            FragmentTransaction ft = ChildFragmentManager.BeginTransaction();
            ((LoggedInActivity)Activity).BackActions.Add(HideChallengeFragment);
            ft.Add(mainView.Id, challengeFragment, "challengeFragment");
            ft.CommitNow();
        }

        /// <summary>
        /// Acts only when a challenge fragment has been created. It pops one BackActions entry and
        /// removes the fragment synchronously, before the success callback starts the real screen.
        /// </summary>
        public void HideChallengeFragment()
        {
            if (challengeFragment != null)
            {
                FragmentTransaction transaction = ChildFragmentManager.BeginTransaction();
                ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
                transaction.Remove(challengeFragment);
                transaction.CommitNow();
            }
        }

        /// <summary>
        /// Builds a new list fragment on each call and adds it synchronously through
        /// ChildFragmentManager, pushing HideProjects so the back action closes it.
        /// </summary>
        public void ShowProjects()
        {
            projectsFragment = new ProjectsListFragment();

            projectsFragment.GoBack = HideProjects;

            FragmentTransaction ft = ChildFragmentManager.BeginTransaction();
            ((LoggedInActivity)Activity).BackActions.Add(HideProjects);
            ft.Add(mainView.Id, projectsFragment, "projectsListFragment");
            ft.CommitNow();
        }

        public void HideProjects()
        {
            if (projectsFragment != null)
            {
                FragmentTransaction transaction = ChildFragmentManager.BeginTransaction();
                ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
                transaction.Remove(projectsFragment);
                transaction.CommitNow();
            }
        }

        /// <summary>
        /// Offers and agreements are shown through the projects list screen.
        /// </summary>
        public async void ShowOffersAndAgreements()
        {
            ShowProjects();
        }
        #endregion

        #region Helper Methods

        /// <summary>
        /// Sets all four switches from the stored code, target switch first. Because a listener
        /// fires only on an actual change, turning full login on here runs its handler, which saves
        /// a null PIN again; for "1" to "3" the handlers find LoginMethod already matching and skip
        /// their screens or saves. An unknown code changes nothing.
        /// </summary>
        public void SetRadioButton()
        {
            switch (Settings.Instance.LoginMethod)
            {
                case "0":
                    fullSwitch.Checked = true;
                    pinSwitch.Checked = false;
                    swipeSwitch.Checked = false;
                    biometricSwitch.Checked = false;
                    break;
                case "1":
                    fullSwitch.Checked = false;
                    pinSwitch.Checked = true;
                    swipeSwitch.Checked = false;
                    biometricSwitch.Checked = false;
                    break;
                case "2":
                    fullSwitch.Checked = false;
                    pinSwitch.Checked = false;
                    swipeSwitch.Checked = true;
                    biometricSwitch.Checked = false;
                    break;
                case "3":
                    fullSwitch.Checked = false;
                    pinSwitch.Checked = false;
                    swipeSwitch.Checked = false;
                    biometricSwitch.Checked = true;
                    break;
            }
        }

        /// <summary>
        /// The log text is gathered on the calling thread, then sent with a subject built from the
        /// OS release and the app version string. The Activity checks cover the fragment being
        /// detached before the send returns.
        /// </summary>
        private async void SendMessage()
        {
            StringBuilder stringBuilder = new StringBuilder();

            stringBuilder.Append(GetLogText());

            bool success = await Task.Run(() => DataAccess.TransactionManager.SendSecureMessage($"Log File - Android - OS {Android.OS.Build.VERSION.Release} - Version: {Resources.GetString(Resource.String.LongAppVersion)}", stringBuilder.ToString(), ""));

            if (success)
            {
                if (Activity != null)
                {
                    Toast.MakeText(Activity, $"Message Sent!", ToastLength.Long).Show();
                }
            }
            else
            {
                if (Activity != null)
                {
                    Toast.MakeText(Activity, $"There was an error sending the message. Please try again.", ToastLength.Long).Show();
                }
            }
        }

        /// <summary>
        /// Each log file adds two blank lines, a "Log File - &lt;date&gt; log" heading, a blank
        /// line and then the file contents. Example: a file named 3_14_app.txt gives a heading such
        /// as "Log File - 3/14/2024 log", depending on culture and year.
        /// </summary>
        public string GetLogText()
        {
            StringBuilder sb = new StringBuilder();

            foreach (FileInfo log in DataAccess.TransactionManager.DataLogger.GetLogFiles())
            {
                var logFile = DataAccess.TransactionManager.RetrieveLog(log.Name);
                //Humanize the file name
                sb.AppendLine().AppendLine();
                sb.Append("Log File - ");
                sb.AppendLine(GetFriendlyListing(log.Name));
                sb.AppendLine();
                sb.Append(logFile);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Drops the text from the last underscore, takes what precedes the first underscore as the
        /// month and the remainder, with underscores removed, as the day. Trace: "3_14_app.txt"
        /// becomes "3_14", month 3, day 14. A name with no underscore makes Substring throw, and a
        /// month or day that fails to parse stays 0, which makes the DateTime constructor throw.
        /// </summary>
        private string GetFriendlyListing(string filename)
        {
            filename = filename.Substring(0, filename.LastIndexOf("_"));
            string monthString = filename.Substring(0, filename.IndexOf("_"));
            string dayString = filename.Substring(filename.IndexOf("_") + 1).Replace("_", "");
            int.TryParse(monthString, out int month);
            int.TryParse(dayString, out int day);

            int year = DateTime.Now.Year;
            // Logs carry no year, so a month and day later than today are taken as last year.
            // Example: on January 10 a 3_14 file is dated March 14 of the previous year.
            if (month > DateTime.Now.Month || (month == DateTime.Now.Month && day > DateTime.Now.Day)) year -= 1;
            var date = new DateTime(year, month, day);

            return date.ToShortDateString() + " log";
        }


        #endregion

        public void OnTouch(MotionEvent me)
        {
        }

        /// <summary>
        /// Asks BiometricManager whether weak-class biometrics can authenticate. Only
        /// BiometricSuccess shows the divider, label and switch; any other status, such as no
        /// hardware or nothing enrolled, and any exception hide all three. It reads Activity, so it
        /// must run while the fragment is attached.
        /// </summary>
        public void CheckFingerprintAvailable()
        {
            try
            {


                switch (BiometricManager.From(Activity).CanAuthenticate(BiometricManager.Authenticators.BiometricWeak))
                {
                    case BiometricManager.BiometricSuccess:

                        swipeLineView.Visibility = ViewStates.Visible;
                        bioTextView.Visibility = ViewStates.Visible;
                        biometricSwitch.Visibility = ViewStates.Visible;
                        break;
                    default:
                        swipeLineView.Visibility = ViewStates.Gone;
                        bioTextView.Visibility = ViewStates.Gone;
                        biometricSwitch.Visibility = ViewStates.Gone;
                        break;
                }
            }
            catch (Exception)
            {
                swipeLineView.Visibility = ViewStates.Gone;
                bioTextView.Visibility = ViewStates.Gone;
                biometricSwitch.Visibility = ViewStates.Gone;
            }

        }


    }




}
