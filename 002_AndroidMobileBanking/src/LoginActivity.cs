/*
 * Runs the pre-login screen of the banking app and drives the multi-step sign-in from user ID to
 * the logged-in activity. OnCreate builds the whole view tree in code and gates on the
 * supported-version check. SubmitUserID checks the server and opens a session. ProcessInputs and
 * SubmitButtonClick then loop: the answers in the shared inputs list are sent, the next challenge
 * list is rendered into linearLayout, and the controls' answers are copied back by their Tag
 * index. When no challenges remain, LoginSuccess refreshes settings, registers the device, stores
 * the cookie, checks agreements and newsfeed, and then starts LoggedInActivity or shows an
 * agreement screen. The bottom buttons and the menu swap fragments that are hosted in the root
 * RelativeLayout.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Core.View;
using AndroidX.Fragment.App;
using DataAccess;
using DeviceBanking.DTO;
using Firebase.Messaging;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FragmentTransaction = AndroidX.Fragment.App.FragmentTransaction;

namespace AndroidMobileBanking
{
    /// <summary>
    /// The configuration changes listed here are handled by the activity itself, so rotating or
    /// resizing does not recreate it, and the views built in code and the fields holding login
    /// state survive the change.
    /// </summary>
    [Activity(
        Label = "LoginActivity",
        Theme = "@style/NoTitleNoActionBar",
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Sensor,
        ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.ScreenLayout | Android.Content.PM.ConfigChanges.SmallestScreenSize)]
    public class LoginActivity : AndroidX.AppCompat.App.AppCompatActivity, Android.Widget.AdapterView.IOnItemSelectedListener
    {
        /// <summary>
        /// Filled by GetMetrics in OnCreate. Its Density converts dp values to pixels, and its
        /// HeightPixels sets the top margins of the user-ID and challenge stages.
        /// </summary>
        private DisplayMetrics metrics = new DisplayMetrics();
        /// <summary>
        /// Holds at most one spinner dialog. ShowProgressDialog creates one only when none is
        /// showing, and HideProgressDialog dismisses it and resets this field to null.
        /// </summary>
        private ProgressDialog progressDialog;
        /// <summary>
        /// The root content view. Its generated Id is the container for every fragment transaction
        /// in this activity.
        /// </summary>
        private RelativeLayout relativeLayout;
        /// <summary>
        /// The 350dp centred column that holds the current stage (user ID, challenges or code
        /// entry). Each stage clears it with RemoveAllViews, and it is hidden while the
        /// quick-balance or contact fragment covers the screen.
        /// </summary>
        private LinearLayout linearLayout;
        /// <summary>
        /// The quick-balance and contact fragments are created once and reused, being added and
        /// removed as the bottom buttons toggle them.
        /// </summary>
        private QuickBalanceFragment quickBalanceFragment = new QuickBalanceFragment();
        /// <summary>
        /// Null until the reset button is first tapped. Each tap creates a new instance, so the
        /// null checks elsewhere guard the case where no reset was ever opened.
        /// </summary>
        private PasswordResetFragment passwordResetFragment;
        private ContactUsFragment contactUsFragment = new ContactUsFragment();
        private EditText txtUserName;
        /// <summary>
        /// Set by ProcessInputs when a NoAnswer challenge is rendered. It hides the Submit button,
        /// because the PIN, swipe or fingerprint view submits by itself.
        /// </summary>
        private bool hideViews = false;
        private ScrollView scrollView;
        /// <summary>
        /// Rebuilt on each challenge round. SubmitButtonClick reads the answers back from its
        /// children, and it expects the Submit button to be the last child.
        /// </summary>
        private LinearLayout scrollViewLayout;
        /// <summary>
        /// The current challenge list. Controls store their index into it in Tag. The list is sent
        /// with its filled-in answers to GetMultiKeyChallenge and then replaced by the list that
        /// call returns.
        /// </summary>
        private List<MultiKeyInput> inputs = new List<MultiKeyInput>();
        /// <summary>
        /// The last authentication-failure text. ShowUserID searches it for lockout phrases and,
        /// when one is found, does not resubmit the saved user ID automatically.
        /// </summary>
        private string lastMessage = "";
        private SwipeView swipeView;
        private PinView pinView;
        private FingerprintView fingerPrintView;
        private MenuBeforeLoginFragment menuBeforeLoginFragment;
        /// <summary>
        /// Busy flag shared by ShowMenu and HideMenu, so taps during the 200 ms animation window
        /// are ignored.
        /// </summary>
        private bool doingStuff = false;

        /// <summary>
        /// Pixels per dp, re-read from metrics before layouts are built. For example, at density
        /// 2.0 the 350dp column is 700 px wide.
        /// </summary>
        private float density
        {
            get; set;
        }

        private AgreementFragment agreementFragment
        {
            get; set;
        }

        private enum ChildActivity
        {
            Login,
            UserAgreement,
            Nickname
        }

        /// <summary>
        /// Builds the screen in layers: a full-screen splash, the centred control column, and the
        /// logo. It then runs the version gate and adds the menu and user-ID stage only if the app
        /// may continue.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Phones are locked to portrait and the keyboard does not resize the window. Tablets
            // keep sensor rotation and pan the window when the keyboard opens.
            if (!AndroidMobileBanking.IsTablet(this))
            {
                RequestedOrientation = ScreenOrientation.Portrait;
                Window.SetSoftInputMode(global::Android.Views.SoftInput.AdjustNothing);
            }
            else
            {
                Window.SetSoftInputMode(global::Android.Views.SoftInput.AdjustPan);
            }

            // Window features must be requested before content is set, so this call comes before
            // SetContentView.
            RequestWindowFeature(Android.Views.WindowFeatures.NoTitle);

            // Later methods read Density and HeightPixels from this same metrics object.
            WindowManager.DefaultDisplay.GetMetrics(metrics);
            density = metrics.Density;

            // main layout
            relativeLayout = new RelativeLayout(this)
            {
                Id = Android.Views.View.GenerateViewId()
            };

            // splash image
            ImageView splashImageView = new ImageView(this)
            {
                Id = Android.Views.View.GenerateViewId()
            };
            // The splash is a bitmap built from the Splash settings string. It is added first, so
            // it sits beneath everything else and fills the screen with CenterCrop.
            Android.Graphics.Bitmap drawable = AndroidMobileBanking.StringToBitmap(Settings.Instance.Splash);
            Android.Graphics.Drawables.BitmapDrawable ob = new Android.Graphics.Drawables.BitmapDrawable(Resources, drawable);
            splashImageView.SetScaleType(ImageView.ScaleType.CenterCrop);
            splashImageView.SetImageDrawable(ob);
            Android.Widget.RelativeLayout.LayoutParams relativeParams = new Android.Widget.RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            splashImageView.LayoutParameters = relativeParams;
            relativeLayout.AddView(splashImageView);

            // controls container
            linearLayout = new LinearLayout(this);
            linearLayout.Orientation = Android.Widget.Orientation.Vertical;
            // The column is 350dp wide, wraps its content's height and is centred horizontally.
            // Every stage is rebuilt inside it.
            relativeParams = new Android.Widget.RelativeLayout.LayoutParams((int)(350 * density), ViewGroup.LayoutParams.WrapContent);
            relativeParams.AddRule(LayoutRules.CenterHorizontal);
            linearLayout.LayoutParameters = relativeParams;
            relativeLayout.AddView(linearLayout);

            // image
            ImageView imageView = new ImageView(this);
            // FitXy with adjusted view bounds scales the logo to the 310dp width while the height
            // follows the bitmap's aspect ratio.
            imageView.SetScaleType(ImageView.ScaleType.FitXy);
            imageView.SetAdjustViewBounds(true);
            Android.Graphics.Bitmap drawable1 = AndroidMobileBanking.StringToBitmap(Settings.Instance.BankLogoLogin);
            Android.Graphics.Drawables.BitmapDrawable ob1 = new Android.Graphics.Drawables.BitmapDrawable(Resources, drawable1);
            imageView.SetImageDrawable(ob1);
            relativeParams = new Android.Widget.RelativeLayout.LayoutParams((int)(310 * density), ViewGroup.LayoutParams.WrapContent);
            // Unlike the other sizes in this file, the 125 top margin is in raw pixels, not
            // multiplied by density.
            relativeParams.SetMargins(0, (int)(125), 0, 0);
            relativeParams.AddRule(LayoutRules.AlignParentTop);
            relativeParams.AddRule(LayoutRules.CenterHorizontal);
            imageView.LayoutParameters = relativeParams;
            relativeLayout.AddView(imageView);

            SetContentView(relativeLayout);

            // A true result means DeadendActivity has already been started and this activity
            // finished, so building the menu and user-ID stage is skipped.
            if (VersionMustBeUpdated())
            {
                return;
            }

            AddMenu();
            ShowUserID();
        }

        /// <summary>
        /// Returns true only in the "Force" case. When an optional update is available, the dialog
        /// is shown (at most once a day) and false is returned, so login continues.
        /// showSpinnerOnLaterClick re-shows the progress dialog when Later is tapped.
        /// </summary>
        public bool VersionMustBeUpdated(bool showSpinnerOnLaterClick = false)
        {
            string appVer = Resources.GetString(Resource.String.app_version);
            string supVer = Settings.Instance.CurrentSupportedVersion;
            string enforceVersionSupport = Settings.Instance.EnforceSupportedVersion;

            // Setting the enforcement value to "Ignore", or leaving either version string blank,
            // skips the check and returns false.
            if (enforceVersionSupport != "Ignore" && !string.IsNullOrWhiteSpace(appVer) && !string.IsNullOrWhiteSpace(supVer))
            {
                if (IsVersionLower(appVer, supVer))
                {

                    //Today has to have been after the last time we told the user.
                    if (enforceVersionSupport == "Force")
                    {
                        // The ForceUpdate extra tells DeadendActivity why it was opened. Finish
                        // removes the login screen so the user cannot go back to it.
                        var intent = new Intent(this, typeof(DeadendActivity));
                        intent.PutExtra("ForceUpdate", true);
                        StartActivity(intent);
                        Finish();
                        return true;
                    }
                    else
                    {
                        DateTime d;
                        // Limits the prompt to once per calendar day. If the stored string cannot
                        // be parsed, d stays DateTime.MinValue, whose date is never today, so the
                        // dialog is shown.
                        var success = DateTime.TryParse(Settings.Instance.NotifyUpdateLastDateShown, out d);
                        if (d.Date != System.DateTime.Today.Date)
                        {
                            // SetCancelable(false) means the dialog can only be closed with Update
                            // or Later.
                            new AndroidX.AppCompat.App.AlertDialog.Builder(this)
                                .SetTitle("Update Available")
                                .SetMessage("AppVersion: " + appVer + System.Environment.NewLine + "Current Supported Version: " + supVer)
                                .SetPositiveButton("Update", (a, c) =>
                                {
                                    try
                                    {
                                        Android.Net.Uri uri = Android.Net.Uri.Parse("market://details?id=" + PackageName);
                                        Android.Content.Intent intent = new Android.Content.Intent(Android.Content.Intent.ActionView, uri);
                                        StartActivity(intent);
                                    }
                                    catch (System.Exception ex)
                                    {
                                        Android.Widget.Toast.MakeText(this, "Google Play Store Unavailable. Tap login icon to continue.", ToastLength.Long).Show();
                                    }
                                })
                                .SetNegativeButton("Later", (a, c) =>
                                {
                                    if (showSpinnerOnLaterClick)
                                    {
                                        ShowProgressDialog();
                                    }
                                })
                                .SetCancelable(false)
                                .Show();

                            // The date is recorded when the dialog is shown, not when a button is
                            // tapped, so either choice suppresses the prompt until tomorrow.
                            // ToString and TryParse both use the current culture.
                            Settings.Instance.NotifyUpdateLastDateShown = System.DateTime.Today.Date.ToString();
                        }

                    }

                }
            }

            return false;

        }

        /// <summary>
        /// Compares with System.Version, component by component as numbers. "1.9" against "1.10" is
        /// lower because 9 &lt; 10, which a string comparison would get wrong. A missing component
        /// counts below zero, so "1.2" is lower than "1.2.0". Strings that Version cannot parse,
        /// such as "1" or "1.2a", throw, and the catch turns them into false, meaning no update is
        /// requested.
        /// </summary>
        public bool IsVersionLower(string appVersion, string currentSupportedVersion)
        {
            try
            {
                System.Version app = new System.Version(appVersion);
                System.Version supported = new System.Version(currentSupportedVersion);

                int versionComparison = app.CompareTo(supported);
                if (versionComparison < 0)
                {
                    //The version is lower than the possible version; 
                    return true;
                }
                else
                {
                    //The version is the same or higher than the possible version.
                    return false;
                }

            }
            catch (System.Exception ex)
            {
                //Any Error assume it's not ready for update.

            }

            return false;
        }

        /// <summary>
        /// Builds the menu fragment, passing HideMenu as its close callback, and places a 36dp icon
        /// button at the top right of the root layout.
        /// </summary>
        public void AddMenu()
        {
            menuBeforeLoginFragment = new MenuBeforeLoginFragment(HideMenu);

            //Draw the menu button.
            density = metrics.Density;

            // menu button

            ImageButton menuButton = new ImageButton(this)
            {
                Id = Android.Views.View.GenerateViewId()
            };
            menuButton.Click += (a, c) => { ShowMenu(); };
            // bool.Parse accepts only "True" or "False" (case-insensitive) and throws on any other
            // settings value. The same holds for every LoginIconsLight, ShowResetPassword and
            // SnapBalanceEnabled check in this file.
            if (bool.Parse(Settings.Instance.LoginIconsLight))
                menuButton.SetImageResource(Resource.Drawable.menuWhite);
            else menuButton.SetImageResource(Resource.Drawable.menuBlack);
            // A null background removes the default button frame, so only the padded icon is
            // drawn.
            menuButton.Background = null;
            menuButton.SetPadding((int)(5 * density), (int)(5 * density), (int)(5 * density), (int)(5 * density));
            menuButton.SetScaleType(ImageView.ScaleType.FitCenter);
            Android.Widget.RelativeLayout.LayoutParams relativeParams = new Android.Widget.RelativeLayout.LayoutParams((int)(36 * density), (int)(36 * density));
            relativeParams.SetMargins(0, (int)(12 * density), (int)(12 * density), 0);
            relativeParams.AddRule(LayoutRules.AlignParentTop);
            relativeParams.AddRule(LayoutRules.AlignParentRight);
            relativeParams.AddRule(LayoutRules.CenterVertical);
            menuButton.LayoutParameters = relativeParams;
            relativeLayout.AddView(menuButton);
        }

        /// <summary>
        /// Rebuilds the user-ID stage: an icon and text field, a Submit button and an optional
        /// reset link. The stage is styled white or dark depending on LoginIconsLight. When
        /// autoLogin is true and a user ID is saved, it submits that ID at once.
        /// </summary>
        public void ShowUserID(bool autoLogin = true)
        {
            density = metrics.Density;

            // Clears whatever stage the column held before, such as challenge controls or a code
            // view.
            linearLayout.RemoveAllViews();

            // userid line
            LinearLayout userLineLayout = new LinearLayout(this);
            userLineLayout.Orientation = Android.Widget.Orientation.Horizontal;
            LinearLayout.LayoutParams llp = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            // The top margin is a quarter of the screen height in pixels. For example, a 1920 px
            // tall screen gives 480 px.
            llp.SetMargins(0, metrics.HeightPixels / 4, 0, 0);
            userLineLayout.LayoutParameters = llp;

            // user image
            ImageView userImg = new ImageView(this);
            // White assets are set first. The block after the reset button swaps them for dark
            // variants when LoginIconsLight is false.
            userImg.SetImageResource(Resource.Drawable.user_white);
            LinearLayout.LayoutParams infoParams = new LinearLayout.LayoutParams((int)(41 * density), (int)(41 * density));
            infoParams.SetMargins((int)(16 * density), 0, (int)(2 * density), 0);
            userLineLayout.AddView(userImg, infoParams);

            // userid label
            txtUserName = new EditText(this);
            txtUserName.SetSingleLine(true);
            txtUserName.Hint = "User ID";
            txtUserName.SetTextColor(Android.Graphics.Color.White);
            txtUserName.SetHintTextColor(Android.Graphics.Color.White);
            ViewCompat.SetBackgroundTintList(txtUserName, Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.White));
            txtUserName.ImeOptions = ImeAction.Done;
            infoParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            infoParams.SetMargins(0, 0, (int)(16 * density), 0);
            userLineLayout.AddView(txtUserName, infoParams);
            linearLayout.AddView(userLineLayout);

            // submit button
            Button userSubmitButton = new Button(this);
            userSubmitButton.Text = "Submit";
            userSubmitButton.TextSize = 14.0f;
            userSubmitButton.SetAllCaps(false);
            userSubmitButton.Click += (a, c) =>
            {
                // Only an empty field is rejected. Trailing whitespace is trimmed before
                // submitting but leading whitespace is kept, so " bob " is sent as " bob".
                if (string.IsNullOrEmpty(txtUserName.Text))
                {
                    Android.Widget.Toast.MakeText(this, "Invalid User ID", ToastLength.Long).Show();
                    return;
                }

                SubmitUserID(txtUserName.Text.TrimEnd());

            };
            userSubmitButton.SetBackgroundResource(Resource.Drawable.button_border_white);
            userSubmitButton.SetTextColor(Android.Graphics.Color.Black);
            infoParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, (int)(41 * density));
            infoParams.Gravity = GravityFlags.Center;
            infoParams.SetMargins((int)(16 * density), (int)(16 * density), (int)(16 * density), 0);
            linearLayout.AddView(userSubmitButton, infoParams);

            // reset
            Button userResetButton = new Button(this);
            userResetButton.Text = "Forgot your password?";
            userResetButton.TextSize = 14.0f;
            userResetButton.SetTextColor(Android.Graphics.Color.White);
            userResetButton.PaintFlags = Android.Graphics.PaintFlags.UnderlineText;

            userResetButton.SetBackgroundResource(Resource.Drawable.transparent_bg);
            userResetButton.SetAllCaps(false);
            // The column is emptied and a new reset fragment is laid over the root layout.
            // ShowUserID is passed as the fragment's callback for returning to this stage.
            userResetButton.Click += (a, c) =>
            {
                linearLayout.RemoveAllViews();
                passwordResetFragment = new PasswordResetFragment(this.ShowUserID);
                FragmentTransaction fragmentTransaction1 = this.SupportFragmentManager.BeginTransaction();
                fragmentTransaction1.Add(relativeLayout.Id, passwordResetFragment, "PasswordResetFragment");
                fragmentTransaction1.Commit();
            };
            infoParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, (int)(41 * density));
            infoParams.Gravity = GravityFlags.Center;
            infoParams.SetMargins((int)(16 * density), (int)(16 * density), (int)(16 * density), 0);
            linearLayout.AddView(userResetButton, infoParams);
            // Invisible rather than Gone, so the hidden link still takes its space and the layout
            // below does not shift.
            if (!bool.Parse(Settings.Instance.ShowResetPassword)) userResetButton.Visibility = Android.Views.ViewStates.Invisible;

            //Make the color adjustments for the UserId screen based on the theme.
            if (!bool.Parse(Settings.Instance.LoginIconsLight))
            {
                userImg.SetImageResource(Resource.Drawable.user);
                txtUserName.SetTextColor(Android.Graphics.Color.Black);
                txtUserName.SetHintTextColor(Android.Graphics.Color.Black);
                ViewCompat.SetBackgroundTintList(txtUserName, Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Black));
                userSubmitButton.SetBackgroundResource(Resource.Drawable.button_border);
                userSubmitButton.SetTextColor(Android.Graphics.Color.White);
                userResetButton.SetTextColor(Android.Graphics.Color.Black);
            }

            // Adds the Home, quick-balance and information button row at the bottom of the root
            // layout.
            AddBottomButtons();

            // Auto-submit needs a saved Username, no active login, autoLogin set, and a
            // lastMessage without the lockout or disabled phrases. The phrase check stops a failed
            // attempt from resubmitting in a loop. Error paths call ShowUserID(false) for the same
            // reason.
            if (!String.IsNullOrEmpty(Settings.Instance.Username) && !TransactionManager.LoggedIn && autoLogin && !(lastMessage.Contains("failed login attempts") || lastMessage.Contains("device has been disabled") || lastMessage.Contains("Event ID: i99")))
            {
                SubmitUserID(Settings.Instance.Username);
            }
        }

        /// <summary>
        /// Builds the bottom row of image buttons. Home returns to the login stage, and the balance
        /// and globe buttons toggle their fragments over the column. Each button's click handler
        /// checks which overlay is visible first.
        /// </summary>
        public void AddBottomButtons()
        {
            // button line
            LinearLayout buttonLineLayout = new LinearLayout(this)
            {
                Id = View.GenerateViewId()
            };
            buttonLineLayout.Orientation = Android.Widget.Orientation.Horizontal;
            Android.Widget.RelativeLayout.LayoutParams relativeParams = new Android.Widget.RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            relativeParams.AddRule(LayoutRules.CenterHorizontal);
            relativeParams.AddRule(LayoutRules.AlignParentBottom);
            buttonLineLayout.LayoutParameters = relativeParams;

            // button 1
            ImageButton imgHomeButton = new ImageButton(this)
            {
                Id = View.GenerateViewId()
            };
            imgHomeButton.SetImageResource(Resource.Drawable.home);
            imgHomeButton.SetBackgroundColor(Android.Graphics.Color.Transparent);
            imgHomeButton.SetScaleType(ImageView.ScaleType.FitCenter);
            imgHomeButton.Click += (a, c) => { ShowLoginScreen(); };
            LinearLayout.LayoutParams llp = new LinearLayout.LayoutParams((int)(58 * density), (int)(58 * density));
            buttonLineLayout.AddView(imgHomeButton, llp);

            // Hands the root layout, the button row and the theme flag to the shared FDIC image
            // helper before the other two buttons are added.
            AndroidMobileBanking.AddFDICImage(this, relativeLayout, buttonLineLayout, bool.Parse(Settings.Instance.LoginIconsLight));

            // button 2
            ImageButton imgBalanceButton = new ImageButton(this);
            imgBalanceButton.SetImageResource(Resource.Drawable.snap_balance);
            imgBalanceButton.SetBackgroundColor(Android.Graphics.Color.Transparent);
            imgBalanceButton.SetScaleType(ImageView.ScaleType.FitCenter);
            // The toggle has four cases. If quick balance is showing, it is removed and the column
            // restored. If contact is showing, it is swapped for quick balance. If the reset
            // fragment is showing, its view is hidden and quick balance is added. Otherwise the
            // column is hidden and quick balance is added.
            imgBalanceButton.Click += (a, c) =>
            {
                if (quickBalanceFragment.IsVisible)
                {
                    linearLayout.Visibility = ViewStates.Visible;

                    FragmentTransaction fragmentTransaction2 = this.SupportFragmentManager.BeginTransaction();
                    fragmentTransaction2.Remove(quickBalanceFragment);
                    fragmentTransaction2.Commit();
                }
                else if (contactUsFragment.IsVisible)
                {
                    FragmentTransaction fragmentTransaction3 = this.SupportFragmentManager.BeginTransaction();
                    fragmentTransaction3.Remove(contactUsFragment);
                    fragmentTransaction3.Add(relativeLayout.Id, quickBalanceFragment, "QuickBalanceFragment");
                    fragmentTransaction3.Commit();
                }
                else if ((passwordResetFragment != null) && passwordResetFragment.IsVisible)
                {
                    linearLayout.Visibility = ViewStates.Visible;

                    if (passwordResetFragment != null)
                    {
                        // Only the reset fragment's view is hidden, not the fragment itself. It
                        // stays attached, so the information button and ShowLoginScreen can make
                        // it visible again.
                        passwordResetFragment.View.Visibility = ViewStates.Gone;
                    }

                    FragmentTransaction fragmentprTransaction2 = this.SupportFragmentManager.BeginTransaction();
                    fragmentprTransaction2.Add(relativeLayout.Id, quickBalanceFragment, "QuickBalanceFragment");
                    fragmentprTransaction2.Commit();
                }
                else
                {
                    linearLayout.Visibility = ViewStates.Gone;

                    FragmentTransaction fragmentTransaction2 = this.SupportFragmentManager.BeginTransaction();
                    fragmentTransaction2.Add(relativeLayout.Id, quickBalanceFragment, "QuickBalanceFragment");
                    fragmentTransaction2.Commit();
                }
            };
            llp = new LinearLayout.LayoutParams((int)(58 * density), (int)(58 * density));
            llp.SetMargins((int)(5 * density), 0, (int)(5 * density), 0);
            buttonLineLayout.AddView(imgBalanceButton, llp);
            //If QuickBalance is disabled by Settings hide the snap balance option.
            if (!bool.Parse(Settings.Instance.SnapBalanceEnabled)) imgBalanceButton.Visibility = ViewStates.Invisible;

            // button 3
            ImageButton imgInformationButton = new ImageButton(this);
            imgInformationButton.SetImageResource(Resource.Drawable.globe_alt);
            imgInformationButton.SetBackgroundColor(Android.Graphics.Color.Transparent);
            imgInformationButton.SetScaleType(ImageView.ScaleType.FitCenter);
            // Mirrors the balance button with the two fragments swapped. Closing the contact
            // fragment also re-shows the reset view when a reset fragment exists.
            imgInformationButton.Click += (a, c) =>
            {
                if (contactUsFragment.IsVisible)
                {
                    linearLayout.Visibility = ViewStates.Visible;
                    //If the password reset screen is covering this screen we need to make it visible after showing this fragment.
                    if (passwordResetFragment != null)
                    {
                        passwordResetFragment.View.Visibility = ViewStates.Visible;
                    }
                    FragmentTransaction fragmentTransaction3 = this.SupportFragmentManager.BeginTransaction();
                    fragmentTransaction3.Remove(contactUsFragment);
                    fragmentTransaction3.Commit();
                }
                else if (quickBalanceFragment.IsVisible)
                {
                    FragmentTransaction fragmentTransaction2 = this.SupportFragmentManager.BeginTransaction();
                    fragmentTransaction2.Remove(quickBalanceFragment);
                    fragmentTransaction2.Add(relativeLayout.Id, contactUsFragment, "ContactUsFragment");
                    fragmentTransaction2.Commit();
                }
                else if ((passwordResetFragment != null) && passwordResetFragment.IsVisible)
                {
                    linearLayout.Visibility = ViewStates.Visible;

                    if (passwordResetFragment != null)
                    {
                        passwordResetFragment.View.Visibility = ViewStates.Gone;
                    }
                    FragmentTransaction fragmentTransaction2 = this.SupportFragmentManager.BeginTransaction();
                    fragmentTransaction2.Add(relativeLayout.Id, contactUsFragment, "ContactUsFragment");
                    fragmentTransaction2.Commit();
                }
                else
                {
                    linearLayout.Visibility = ViewStates.Gone;

                    FragmentTransaction fragmentTransaction2 = this.SupportFragmentManager.BeginTransaction();
                    fragmentTransaction2.Add(relativeLayout.Id, contactUsFragment, "ContactUsFragment");
                    fragmentTransaction2.Commit();
                }
            };
            llp = new LinearLayout.LayoutParams((int)(58 * density), (int)(58 * density));
            buttonLineLayout.AddView(imgInformationButton, llp);

            //Make the color adjustments for the top bar based on the theme.
            if (!bool.Parse(Settings.Instance.LoginIconsLight))
            {
                imgHomeButton.SetImageResource(Resource.Drawable.home_black);
                imgBalanceButton.SetImageResource(Resource.Drawable.snap_balance_black);
                imgInformationButton.SetImageResource(Resource.Drawable.globe_alt_black);
            }

            //Add the button line to the RelativeLayout last so it has priority in the z index.
            relativeLayout.AddView(buttonLineLayout);
        }

        /// <summary>
        /// An async void handler for a submitted ID. It clears the column and shows the spinner,
        /// then asks the server whether login is disabled. A null answer means the server could not
        /// be reached, and "true" means maintenance. Otherwise it stores the ID and begins a
        /// session with the device ID, the group ID and the saved cookie.
        /// </summary>
        public async void SubmitUserID(string userName)
        {
            linearLayout.RemoveAllViews();
            ShowProgressDialog();

            var disabled = await Task.Run(() =>
            {
                return TransactionManager.IsLoginDisabled();
            });

            // To choose a message, IsOnline separates a device with no network from one that is
            // connected but cannot reach the server.
            if (disabled == null)
            {
                if (IsOnline())
                {
                    new AndroidX.AppCompat.App.AlertDialog.Builder(this)
                    .SetTitle("Communication Error")
                    .SetMessage("Internet connection verified but unable to connect with the server. If this issues continues, please contact your bank.")
                    .SetPositiveButton("Ok", (a, c) => { })
                    .Show();
                }
                else
                {
                    new AndroidX.AppCompat.App.AlertDialog.Builder(this)
                    .SetTitle("Connection Error")
                    .SetMessage("Unable to connect with the server. Check your internet connection and try again.")
                    .SetPositiveButton("Ok", (a, c) => { })
                    .Show();
                }

                // The false argument rebuilds the user-ID stage without auto-submitting, so the
                // failure does not repeat by itself.
                ShowUserID(false);
                HideProgressDialog();
                return;
            }

            // The comparison ignores case, so "True" and "TRUE" also mean maintenance.
            if (disabled.ToLower() == "true")
            {
                new AndroidX.AppCompat.App.AlertDialog.Builder(this)
                .SetTitle("Site Maintenance")
                .SetMessage("We sincerely apologize for the inconvenience. Our site is currently undergoing scheduled maintenance and upgrades, but will return shortly. Thank you for your patience.")
                .SetPositiveButton("Ok", (a, c) => { })
                .Show();

                ShowUserID(false);
                HideProgressDialog();
                return;
            }

            Settings.Instance.userId = userName;

            var DeviceID = Settings.Instance.DeviceID;
            //save cookie from settings in local var
            var cookie = Settings.Instance.Cookie;
            //save group id from resources in a var
            var groupId = long.Parse(Resources.GetString(Resource.String.group_id));

            // The blocking server call runs on the thread pool. The await resumes on the UI
            // context, which the toast and view calls that follow need.
            var success = await Task.Run(() =>
            {
                return TransactionManager.BeginSession(userName, DeviceID, ClientType.Android, groupId, cookie);
            });

            // A started session moves on to the first challenge round, with inputs still as they
            // were before this call.
            if (success)
            {
                HideProgressDialog();
                ProcessInputs();
            }
            else
            {
                Android.Widget.Toast.MakeText(this, "There was an error beginning your session, please try again later.", ToastLength.Long).Show();
                HideProgressDialog();
                ShowUserID(false);
            }
        }

        /// <summary>
        /// ActiveNetworkInfo is null when there is no default network, so the null test has to come
        /// first.
        /// </summary>
        public bool IsOnline()
        {
            ConnectivityManager conMan = (ConnectivityManager)GetSystemService(Context.ConnectivityService);
            return conMan.ActiveNetworkInfo != null && conMan.ActiveNetworkInfo.IsConnected;
        }

        /// <summary>
        /// Runs one challenge round. The current inputs and their answers are sent, and the result
        /// is handled by case. Null means error and logoff. An empty list means done: access is
        /// denied or LoginSuccess runs, depending on AllowAccess. A list where every input is
        /// NoCall means failure with the server's message. Any other list is rendered as controls
        /// for the next submission.
        /// </summary>
        public async void ProcessInputs()
        {
            hideViews = false;

            var imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
            // Uses the user-ID field's window token to close the keyboard left open from the
            // previous stage.
            imm.HideSoftInputFromWindow(txtUserName.WindowToken, 0);

            // remove prior controls
            linearLayout.RemoveAllViews();

            ShowProgressDialog();

            // The field is replaced by the server's list, so the Tag indexes assigned below refer
            // to this new list.
            inputs = await Task.Run(() =>
            {
                return TransactionManager.GetMultiKeyChallenge(inputs);
            });

            if (inputs == null)
            {
                TransactionManager.Logoff();
                Android.Widget.Toast.MakeText(this, "Error getting challenges. Please try again.", ToastLength.Long).Show();

                ShowUserID(false);
                HideProgressDialog();
                return;
            }

            if (inputs.Count == 0)
            {
                if (TransactionManager.AllowAccess == false)
                {
                    TransactionManager.Logoff();
                    Android.Widget.Toast.MakeText(this, "Access Denied: Please contact your bank representative for support.", ToastLength.Long).Show();

                    ShowUserID(false);
                    HideProgressDialog();
                }
                else
                {
                    HideProgressDialog();
                    LoginSuccess();
                }
                return;
            }

            // Scans for any input that is not NoCall. If every input is NoCall, the server is
            // reporting a failure, not asking a question.
            bool allNoAnswer = true;
            foreach (var input in inputs)
            {
                if (input.AnswerType != MultiKeyAnswerType.NoCall)
                {
                    allNoAnswer = false;
                    break;
                }
            }

            if (allNoAnswer)
            {
                TransactionManager.Logoff();
                string message = "Credentials not valid.";

                // display the message in server
                if (inputs[0] != null)
                {
                    if (inputs[0].Questions[0] != null)
                    {
                        message = inputs[0].Questions[0];
                    }
                }

                // Recorded before ShowUserID runs with autoLogin on, so the lockout phrases in
                // this message block an automatic resubmit.
                lastMessage = message;

                Android.Widget.Toast.MakeText(this, "Authentication Failed: " + message, ToastLength.Long).Show();

                ShowUserID();
                HideProgressDialog();
                return;
            }

            // create new
            scrollView = new ScrollView(this);
            LinearLayout.LayoutParams scrollParms = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            scrollParms.SetMargins(0, metrics.HeightPixels / 4, 0, (int)(58 * density));
            linearLayout.AddView(scrollView, scrollParms);

            scrollViewLayout = new LinearLayout(this);
            scrollViewLayout.Orientation = Android.Widget.Orientation.Vertical;
            scrollView.AddView(scrollViewLayout);

            // inputs
            foreach (var input in inputs)
            {
                //Add the instructional text if there is any available.
                if (input.QuestionType == MultiKeyQuestionType.Text)
                {
                    if (input.AnswerType == MultiKeyAnswerType.MultipleChoice)
                    {
                        continue;
                    }
                    foreach (var question in input.Questions)
                    {
                        if (question == "Answer")
                        {
                            continue;
                        }
                        TextView textView = new TextView(this);
                        textView.TextSize = 15.0f;
                        textView.Text = question;
                        LinearLayout.LayoutParams infoParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                        infoParams.Gravity = GravityFlags.CenterHorizontal;
                        infoParams.SetMargins((int)(16 * density), 0, (int)(16 * density), (int)(8 * density));
                        scrollViewLayout.AddView(textView, infoParams);

                        if (bool.Parse(Settings.Instance.LoginIconsLight))
                        {
                            textView.SetTextColor(Android.Graphics.Color.White);
                        }
                        else
                        {
                            textView.SetTextColor(Android.Graphics.Color.Black);
                        }
                    }
                }
                else if (input.QuestionType == MultiKeyQuestionType.Image)
                {
                    // The image control's Tag holds the input's index. ConvertToImages decodes the
                    // base64 questions into bitmaps for it.
                    var imageGallery = new ImageChallengeControl(this, null);
                    imageGallery.Tag = inputs.IndexOf(input);
                    imageGallery.LoadImages(ConvertToImages(input.Questions));
                    LinearLayout.LayoutParams infoParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                    infoParams.Gravity = GravityFlags.Center;
                    infoParams.SetMargins((int)(8 * density), (int)(8 * density), (int)(8 * density), (int)(8 * density));
                    scrollViewLayout.AddView(imageGallery, infoParams);
                }

                // inputs
                switch (input.AnswerType)
                {
                    // A free-text answer field, pre-filled with the answer from the previous round
                    // when there is one.
                    case MultiKeyAnswerType.Response:

                        // text/num input
                        EditText editText = new EditText(this);
                        editText.Tag = inputs.IndexOf(input);
                        editText.SetSingleLine(true);
                        editText.Hint = "Answer";

                        if (bool.Parse(Settings.Instance.LoginIconsLight))
                        {
                            editText.SetTextColor(Android.Graphics.Color.White);
                            editText.SetHintTextColor(Android.Graphics.Color.White);
                            ViewCompat.SetBackgroundTintList(editText, Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.White));
                        }
                        else
                        {
                            editText.SetTextColor(Android.Graphics.Color.Black);
                            editText.SetHintTextColor(Android.Graphics.Color.Black);
                            ViewCompat.SetBackgroundTintList(editText, Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Black));
                        }

                        editText.ImeOptions = ImeAction.Next;
                        LinearLayout.LayoutParams linearParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                        linearParams.SetMargins((int)(8 * density), (int)(8 * density), (int)(8 * density), (int)(16 * density));
                        scrollViewLayout.AddView(editText, linearParams);

                        if (!string.IsNullOrEmpty(input.Answer))
                        {
                            editText.Text = input.Answer;
                        }

                        break;
                    // Only text questions get a spinner, because image questions are answered
                    // through the image control. "Select..." sits at position 0, so answer index n
                    // appears at position n+1. For example, a stored "2" selects position 3.
                    case MultiKeyAnswerType.MultipleChoice:

                        // dropdown
                        if (input.QuestionType != MultiKeyQuestionType.Image)
                        {
                            var spinner = new Spinner(this, Android.Widget.SpinnerMode.Dialog);
                            spinner.Tag = inputs.IndexOf(input);
                            spinner.TextAlignment = global::Android.Views.TextAlignment.Center;

                            if (bool.Parse(Settings.Instance.LoginIconsLight))
                            {
                                spinner.SetBackgroundResource(Resource.Drawable.button_border_white);
                            }
                            else
                            {
                                spinner.SetBackgroundResource(Resource.Drawable.button_border);
                            }

                            var questions = new List<string>();
                            questions.Add("Select...");
                            questions.AddRange(input.Questions);

                            // The activity is the selection listener, so OnItemSelected restyles
                            // every challenge spinner.
                            spinner.OnItemSelectedListener = this;
                            var adapter = new Android.Widget.ArrayAdapter<string>(this, Resource.Layout.spinner_row, questions);
                            adapter.SetDropDownViewResource(Resource.Layout.spinner_row);

                            spinner.Adapter = adapter;

                            linearParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, (int)(41 * density));
                            linearParams.SetMargins((int)(8 * density), 0, (int)(8 * density), 0);
                            scrollViewLayout.AddView(spinner, linearParams);

                            if (!string.IsNullOrEmpty(input.Answer))
                            {
                                spinner.SetSelection(int.Parse(input.Answer) + 1);
                            }
                        }

                        break;
                    // A row laid out as lock icon, password field and eye toggle. Ids are
                    // generated so the field can be placed RightOf the icon and LeftOf the toggle.
                    // RelativeLayout resolves those rules at layout time, which is why the toggle
                    // can be added after the field.
                    case MultiKeyAnswerType.MaskedResponse:

                        // password w/ eye button
                        RelativeLayout rlPassword = new RelativeLayout(this);
                        RelativeLayout.LayoutParams rlParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                        rlParams.SetMargins(0, (int)(8 * density), 0, (int)(16 * density));
                        rlPassword.LayoutParameters = rlParams;

                        ImageView passwordImageView = new ImageView(this);
                        passwordImageView.SetImageResource(Resource.Drawable.password);
                        var passwordId = View.GenerateViewId();
                        passwordImageView.Id = passwordId;
                        RelativeLayout.LayoutParams rlayoutParams = new RelativeLayout.LayoutParams((int)(41 * density), (int)(41 * density));
                        rlayoutParams.SetMargins((int)(16 * density), 0, (int)(2 * density), 0);
                        rlayoutParams.AddRule(LayoutRules.AlignParentLeft);
                        rlPassword.AddView(passwordImageView, rlayoutParams);

                        ImageView showHidePasswordButton = new ImageView(this);
                        var showHideButtonId = View.GenerateViewId();
                        showHidePasswordButton.Id = showHideButtonId;

                        EditText passwordEditText = new EditText(this);
                        var passwordEditTextId = View.GenerateViewId();
                        passwordEditText.Id = passwordEditTextId;
                        // The index is stored on the field inside the row. SubmitButtonClick looks
                        // inside RelativeLayout children to find it.
                        passwordEditText.Tag = inputs.IndexOf(input);
                        // When the text is longer than the field, the start is truncated, so the
                        // most recent characters stay visible.
                        passwordEditText.Ellipsize = TextUtils.TruncateAt.Start;
                        passwordEditText.SetSingleLine(true);
                        passwordEditText.Hint = "Password";
                        passwordEditText.SetTextColor(Android.Graphics.Color.White);
                        passwordEditText.SetHintTextColor(Android.Graphics.Color.White);
                        passwordEditText.InputType = InputTypes.ClassText | InputTypes.TextVariationPassword;
                        ViewCompat.SetBackgroundTintList(passwordEditText, Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.White));

                        rlayoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                        rlayoutParams.AddRule(LayoutRules.RightOf, passwordImageView.Id);
                        rlayoutParams.AddRule(LayoutRules.LeftOf, showHidePasswordButton.Id);

                        rlPassword.AddView(passwordEditText, rlayoutParams);

                        showHidePasswordButton.SetImageResource(Resource.Drawable.eye_slash_white);
                        // Each tap flips the field between masked and plain text through the
                        // shared helper. The theme flag picks the matching eye icon.
                        showHidePasswordButton.Click += (a, c) => { AndroidMobileBanking.HideShowPassword(passwordEditText, showHidePasswordButton, bool.Parse(Settings.Instance.LoginIconsLight)); };
                        rlayoutParams = new RelativeLayout.LayoutParams((int)(41 * density), (int)(41 * density));
                        rlayoutParams.SetMargins((int)(2 * density), 0, (int)(16 * density), 0);
                        rlayoutParams.AddRule(LayoutRules.AlignParentRight);
                        rlPassword.AddView(showHidePasswordButton, rlayoutParams);

                        scrollViewLayout.AddView(rlPassword);

                        if (!string.IsNullOrEmpty(input.Answer))
                        {
                            passwordEditText.Text = input.Answer;
                        }

                        //Make the color adjustments for this part of the user ID based on the theme.
                        if (!bool.Parse(Settings.Instance.LoginIconsLight))
                        {
                            passwordImageView.SetImageResource(Resource.Drawable.password_black);
                            passwordEditText.SetTextColor(Android.Graphics.Color.Black);
                            passwordEditText.SetHintTextColor(Android.Graphics.Color.Black);
                            ViewCompat.SetBackgroundTintList(passwordEditText, Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Black));
                            showHidePasswordButton.SetImageResource(Resource.Drawable.eye_slash);
                        }

                        break;
                    // A code-entry challenge. LoginMethod "1" shows a PIN pad, "2" a swipe pattern
                    // and "3" a fingerprint prompt, and any other value adds an empty layout. Each
                    // view's callback writes the result into this input's Answer and calls
                    // SubmitButtonClick, which starts the next round.
                    case MultiKeyAnswerType.NoAnswer:

                        LinearLayout codeLayout = new LinearLayout(this);
                        codeLayout.Orientation = Android.Widget.Orientation.Vertical;

                        LinearLayout.LayoutParams parms = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                        parms.Gravity = Android.Views.GravityFlags.CenterHorizontal;

                        codeLayout.LayoutParameters = parms;
                        codeLayout.SetGravity(GravityFlags.CenterHorizontal);
                        codeLayout.SetBackgroundColor(Android.Graphics.Color.Transparent);

                        hideViews = true;

                        switch (Settings.Instance.LoginMethod)
                        {
                            case "1":
                                pinView = new PinView(this);
                                LinearLayout.LayoutParams pinParms = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                                pinParms.Gravity = Android.Views.GravityFlags.CenterHorizontal;
                                pinView.LayoutParameters = pinParms;
                                pinView.SetGravity(GravityFlags.CenterHorizontal);

                                // The callback captures this loop iteration's input, so the
                                // entered code is written to the right challenge. The pad is reset
                                // before submitting so it is empty for the next round.
                                pinView.OnPinEntered = new Action<string>(code =>
                                {
                                    pinView.ResetPin();
                                    pinView.HideKeyboard();
                                    input.Answer = code;
                                    SubmitButtonClick();
                                });

                                codeLayout.AddView(pinView);

                                break;
                            case "2":
                                swipeView = new SwipeView(this);
                                swipeView.OnSwipeComplete = new Action<string>(code =>
                                {
                                    swipeView.ResetSwipe();
                                    input.Answer = code;
                                    SubmitButtonClick();
                                });

                                codeLayout.AddView(swipeView);

                                break;
                            case "3":
                                fingerPrintView = new FingerprintView(this);
                                LinearLayout.LayoutParams fpParms = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                                fpParms.Gravity = Android.Views.GravityFlags.CenterHorizontal;
                                fingerPrintView.LayoutParameters = fpParms;
                                fingerPrintView.SetGravity(GravityFlags.CenterHorizontal);

                                fingerPrintView.OnFingerprintAuthenticated = new Action<bool>(authenticated =>
                                {
                                    // send a no answer in order to generate the next no answer or to login
                                    if (authenticated)
                                        input.Answer = Settings.Instance.Pin;
                                    else
                                        input.Answer = "not a real pin";

                                    SubmitButtonClick();
                                });

                                codeLayout.AddView(fingerPrintView);

                                break;
                        }

                        // Controls rendered earlier in this round are removed. The code layout is
                        // then added to the column itself, outside the scroll view, and the bottom
                        // buttons are added again.
                        scrollViewLayout.RemoveAllViews();
                        AddBottomButtons();

                        linearLayout.AddView(codeLayout);

                        break;
                }

                // Shows each input's ValidationError from the previous round, so the user sees why
                // an answer was rejected.
                if (!string.IsNullOrEmpty(input.ValidationError))
                {
                    Android.Widget.Toast.MakeText(this, "Error: " + input.ValidationError, ToastLength.Long).Show();
                }
            }

            // submit button
            Button submitButton = new Button(this);
            submitButton.Text = "Submit";
            submitButton.TextSize = 14.0f;
            submitButton.SetAllCaps(false);
            submitButton.SetBackgroundResource(Resource.Drawable.button_border_white);
            submitButton.SetTextColor(Android.Graphics.Color.Black);
            submitButton.Click += (a, c) =>
            {
                SubmitButtonClick();
            };

            LinearLayout.LayoutParams smParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, (int)(41 * density));
            smParams.SetMargins((int)(16 * density), (int)(8 * density), (int)(16 * density), 0);
            smParams.Gravity = GravityFlags.Center;
            scrollViewLayout.AddView(submitButton, smParams);
            // In a code-entry round the view submits by itself, so the button is removed from the
            // layout.
            if (hideViews)
            {
                submitButton.Visibility = ViewStates.Gone;
            }

            if (!bool.Parse(Settings.Instance.LoginIconsLight))
            {
                submitButton.SetBackgroundResource(Resource.Drawable.button_border);
                submitButton.SetTextColor(Android.Graphics.Color.White);
            }
            HideProgressDialog();
        }

        /// <summary>
        /// Styles the closed spinner's displayed row, child 0, centred. The text colour contrasts
        /// with the spinner background: black on the white border when icons are light, white
        /// otherwise.
        /// </summary>
        public void OnItemSelected(Android.Widget.AdapterView parent, Android.Views.View view, int position, long id)
        {
            ((TextView)((Android.Views.ViewGroup)parent).GetChildAt(0)).Gravity = Android.Views.GravityFlags.Center;
            ((TextView)((Android.Views.ViewGroup)parent).GetChildAt(0)).TextAlignment = global::Android.Views.TextAlignment.Center;

            if (bool.Parse(Settings.Instance.LoginIconsLight))
                ((TextView)((Android.Views.ViewGroup)parent).GetChildAt(0)).SetTextColor(Android.Graphics.Color.Black);
            else
                ((TextView)((Android.Views.ViewGroup)parent).GetChildAt(0)).SetTextColor(Android.Graphics.Color.White);
        }

        public void OnNothingSelected(Android.Widget.AdapterView parent)
        {
        }

        /// <summary>
        /// Copies each control's value into inputs at its Tag index, then starts the next round
        /// through ProcessInputs. Types are matched exactly with GetType, so subclasses of EditText
        /// or Spinner are not picked up by these branches.
        /// </summary>
        public void SubmitButtonClick()
        {
            // The loop stops one short of ChildCount to skip the trailing Submit button. After a
            // code-entry round has cleared the layout, only that button remains, so nothing is
            // read and the Answer set by the callback is sent.
            for (int a = 0; a < scrollViewLayout.ChildCount - 1; a++)
            {
                var child = scrollViewLayout.GetChildAt(a);
                // A RelativeLayout child is a masked-password row, and its EditText carries the
                // Tag.
                if (child.GetType() == typeof(RelativeLayout))
                {
                    for (int i = 0; i < (child as RelativeLayout).ChildCount; i++)
                    {
                        var relativeChild = (child as RelativeLayout).GetChildAt(i);
                        if (relativeChild.GetType() == typeof(EditText))
                        {
                            var editText = (EditText)relativeChild;
                            inputs[(int)editText.Tag].Answer = editText.Text;

                            InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
                            imm.HideSoftInputFromWindow(editText.WindowToken, 0);
                        }
                    }
                }

                if (child.GetType() == typeof(EditText))
                {
                    var editText = (EditText)child;
                    inputs[(int)editText.Tag].Answer = editText.Text;

                    InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
                    imm.HideSoftInputFromWindow(editText.WindowToken, 0);
                }
                else if (child.GetType() == typeof(ImageChallengeControl))
                {
                    var imageGallery = (ImageChallengeControl)child;
                    // The image control's selected answer is sent as its string form.
                    inputs[(int)imageGallery.Tag].Answer = imageGallery.MultiKeyAnswer.ToString();
                }
                else if (child.GetType() == typeof(Spinner))
                {
                    var spinner = (Spinner)child;
                    // Checks whether the first adapter item is the "Select..." placeholder. If the
                    // placeholder is still selected, "-1" is sent. Otherwise the position is
                    // shifted down by one, so the third option at position 3 is sent as "2".
                    var adapter = (string)(spinner.Adapter as ArrayAdapter).GetItem(0);

                    if (adapter == "Select...")
                    {
                        if (spinner.SelectedItemPosition == 0)
                        {
                            inputs[(int)spinner.Tag].Answer = "-1";
                        }
                        else
                        {
                            inputs[(int)spinner.Tag].Answer = (spinner.SelectedItemPosition - 1).ToString();
                        }
                    }
                    else
                    {
                        inputs[(int)spinner.Tag].Answer = spinner.SelectedItemPosition.ToString();
                    }
                }
            }

            ProcessInputs();
        }

        /// <summary>
        /// Runs once the challenge rounds have ended with access allowed. It reloads settings and
        /// repeats the version gate, starts a background account fetch, registers the device if
        /// needed, stores the new cookie, and then hands off to the agreement check.
        /// </summary>
        public async void LoginSuccess()
        {
            ShowProgressDialog();

            // All four resource strings must parse as longs, or long.Parse throws before any
            // network call.
            var appId = long.Parse(Resources.GetString(Resource.String.app_id));
            var versionId = long.Parse(Resources.GetString(Resource.String.version_id));
            var bankId = long.Parse(Resources.GetString(Resource.String.bank_name));
            var group_id = long.Parse(Resources.GetString(Resource.String.group_id));

            // create DataService and ask for settings
            await DataAccess.SettingsManager.GetSettingsTimeStamp(appId, versionId, group_id);

            await SplashActivity.GetSettings(appId, versionId, group_id, this);

            // The settings just reloaded may raise the supported version. The Force case stops
            // here with the dead-end screen; an optional prompt lets login carry on.
            if (VersionMustBeUpdated())
            {
                HideProgressDialog();
                return;
            }

            //Get the DP Account for Mobile Deposit(s)
            Task.Run(() =>
            {
                return DataAccess.AccountManager.GetDPAccounts();
            });

            await RegisterDevice();

            //Call the Remote commands and save the new Cookie to the settings file remotely.
            await GetAndStoreCookieValue();

            HideProgressDialog();

            GetUserAgreement();
        }

        /// <summary>
        /// Registers the device only when no DeviceID is stored. It makes up to three attempts,
        /// each with a fresh ID. On success it sets the nickname to the device model and saves the
        /// ID and flags. It returns true in every path, and exceptions are logged rather than
        /// thrown.
        /// </summary>
        private async Task<bool> RegisterDevice()
        {
            TransactionManager.LogDebug("**LoginFragment** : RegisterDevice");
            //Register the Device is this is the first time they have logged in.
            if (Settings.Instance.DeviceID == "")
            {
                try
                {
                    bool registered = false;
                    int attempts = 0;
                    string deviceId = "";
                    // Attempts 0, 1 and 2 run, so the server is tried at most three times.
                    while (!registered && attempts < 3)
                    {
                        // A 16-byte GUID encodes to 24 base64 characters ending in "==". Trimming
                        // the padding leaves a 22-character ID.
                        deviceId = Convert.ToBase64String(Guid.NewGuid().ToByteArray()).TrimEnd('=');
                        TransactionManager.LogInfo("Registering DeviceID....");
                        registered = await Task.Run(() =>
                        {
                            return TransactionManager.RegisterDevice("", "", deviceId, DeviceBanking.DTO.OperatingSystem.Android);
                        });
                        if (!registered)
                            TransactionManager.LogError("Device registration failed, retrying...");
                        attempts++;
                    }

                    // Nothing is saved after three failures, so DeviceID stays empty and the next
                    // login tries again.
                    if (registered)
                    {
                        TransactionManager.UpdateNickname(Android.OS.Build.Model);
                        Settings.Instance.DeviceID = deviceId;
                        Settings.Instance.DeviceRegistered = "true";
                        Settings.Instance.ResetNickname = "true";
                    }
                }
                catch (System.Exception ex)
                {
                    TransactionManager.LogError("Error registering device: " + ex.Message);
                    TransactionManager.LogException(ex);
                }
            }

            return true;
        }

        /// <summary>
        /// Fetches the current cookie in the background and overwrites the stored one only when it
        /// is non-empty. SubmitUserID sends the stored cookie to BeginSession on the next login.
        /// </summary>
        private async Task<bool> GetAndStoreCookieValue()
        {
            TransactionManager.LogDebug("**LoginFragment** : GetAndStoreCookieValue");
            var cookieValue = await Task.Run(() =>
            {
                return TransactionManager.GetMultiKeyCookie();
            });

            if (!string.IsNullOrEmpty(cookieValue))
                Settings.Instance.Cookie = cookieValue;

            return true;
        }

        /// <summary>
        /// The spinner text applies only if no progress dialog is already showing, because
        /// ShowProgressDialog keeps an existing one.
        /// </summary>
        public async void GetUserAgreement()
        {
            TransactionManager.LogDebug("**LoginFragment** : GetUserAgreement");
            // Get the users agreement
            ShowProgressDialog("Checking Agreements...");
            ShowAgreements(await CheckAgreements());
            HideProgressDialog();
        }

        /// <summary>
        /// Loads the user's agreements and enrolls automatically when allowed. The result of
        /// GetUserAgreements is returned, after the newsfeed settings have been refreshed.
        /// </summary>
        private async Task<bool> CheckAgreements()
        {
            TransactionManager.LogDebug("**LoginFragment** : CheckAgreements");
            var result = await Task.Run(() =>
            {
                return AgreementsManager.GetUserAgreements();
            });

            // A banking auto-enroll needs a banking agreement that exists, access allowed, and no
            // required, accepted, pending or approved state on it.
            bool userEnroll = AgreementsManager.BankingAgreement != null
                                && TransactionManager.AllowAccess
                                && !AgreementsManager.UserAgreementRequired
                                && !AgreementsManager.BankingAgreementAccepted
                                && !AgreementsManager.UserAgreementPending
                                && !AgreementsManager.BankingAgreement.Approved;

            // The deposit case follows the same pattern, gated by AllowDeposit and the deposit
            // agreement's own states.
            bool depositEnroll = AgreementsManager.DepositAgreement != null
                                && TransactionManager.AllowDeposit
                                && !AgreementsManager.DepositAgreementRequired
                                && !AgreementsManager.DepositAgreementPending
                                && !AgreementsManager.DepositAgreementAccepted
                                && !AgreementsManager.DepositAgreement.Approved;

            // The two flags map to one type: both gives Both, one gives User or Deposit. Nothing
            // is sent unless RemoteEnrollEnabled is set.
            if (AgreementsManager.RemoteEnrollEnabled && (userEnroll || depositEnroll))
            {
                EnrollType type = EnrollType.None;
                if (userEnroll && depositEnroll)
                    type = EnrollType.Both;
                else if (userEnroll)
                    type = EnrollType.User;
                else if (depositEnroll)
                    type = EnrollType.Deposit;

                if (AgreementsManager.EnrollUser(type))
                {
                    if (userEnroll)
                    {
                        // A successful enrollment marks the agreement as enrolled. Where
                        // AutoRegisterUser is set, it is also approved and the matching Done
                        // setting becomes "true".
                        AgreementsManager.BankingAgreement.Enrolled = true;
                        if (AgreementsManager.BankingAgreement.AutoRegisterUser)
                        {
                            AgreementsManager.BankingAgreement.Approved = true;
                            Settings.Instance.UserAgreementDone = "true";
                        }
                    }

                    if (depositEnroll)
                    {
                        AgreementsManager.DepositAgreement.Enrolled = true;
                        if (AgreementsManager.DepositAgreement.AutoRegisterUser)
                        {
                            AgreementsManager.DepositAgreement.Approved = true;
                            Settings.Instance.DepositAgreementDone = "true";
                        }
                    }
                }
            }

            // get the newsfeed
            await GetNewsfeed();
            return result;
        }

        /// <summary>
        /// Decides the final step. A pending state shows the processing dialog. A required
        /// agreement shows either the agreement fragment or the activate-online dialog, depending
        /// on RemoteEnrollEnabled. When neither applies, LoggedInActivity starts and this activity
        /// finishes. With no result and no banking agreement, the activate-online dialog is shown.
        /// </summary>
        private void ShowAgreements(bool complete)
        {
            TransactionManager.LogDebug("**LoginFragment** : ShowAgreements");
            if (complete || AgreementsManager.BankingAgreement != null)
            {
                // pop for banking agreement
                bool needUserAgreement = (AgreementsManager.UserAgreementRequired ||
                                          (AgreementsManager.DepositAgreement != null &&
                                           AgreementsManager.DepositAgreementRequired &&
                                           !AgreementsManager.DepositAgreement.Delay));
                // Going by the code, this is also true when the user agreement is pending.
                // Otherwise it is true only for a pending, undelayed deposit agreement with
                // deposits allowed. Because it is checked first, a pending state outranks a
                // required one.
                bool needDepositAgreement = (AgreementsManager.UserAgreementPending ||
                                             (AgreementsManager.DepositAgreement != null &&
                                              TransactionManager.AllowDeposit &&
                                              AgreementsManager.DepositAgreementPending &&!
                                              AgreementsManager.DelayDepositAgreement)
                                             );

                if (needDepositAgreement)
                {
                    ShowAgreementPending();
                }
                else if (needUserAgreement)
                {
                    if (!AgreementsManager.RemoteEnrollEnabled)
                    {
                        ShowRemoteEnrollDisabled();
                    }
                    else
                    {
                        // The fragment is reused across calls. isDuringLogin is set on every show
                        // before it is added over the root layout.
                        if (agreementFragment == null)
                        {
                            agreementFragment = new AgreementFragment();
                        }
                        agreementFragment.isDuringLogin = true;
                        FragmentTransaction fragmentTransaction3 = this.SupportFragmentManager.BeginTransaction();
                        fragmentTransaction3.Add(relativeLayout.Id, agreementFragment);
                        fragmentTransaction3.Commit();
                    }
                }
                else
                {
                    StartActivity(typeof(LoggedInActivity));
                    Finish();
                }
            }
            else if(AgreementsManager.BankingAgreement == null)
            {
                ShowRemoteEnrollDisabled();
            }
        }

        /// <summary>
        /// Removes the agreement fragment, which ShowAgreements must already have created.
        /// </summary>
        public void HideAgreementFragment()
        {
            // hide control
            FragmentTransaction fragmentTransaction2 = this.SupportFragmentManager.BeginTransaction();
            fragmentTransaction2.Remove(agreementFragment);
            fragmentTransaction2.Commit();
        }

        /// <summary>
        /// The dialog has no follow-up action, so the user stays on this screen.
        /// </summary>
        public void ShowAgreementPending()
        {
            // display error
            TransactionManager.LogDebug("**LoginFragment** : ShowAgreementPending");

            new AndroidX.AppCompat.App.AlertDialog.Builder(this)
                        .SetTitle("Unable To Connect")
                        .SetMessage("We are currently processing your enrollment request. If you have any questions, please contact your bank representative. Thank you for your patience.")
                        .SetPositiveButton("Ok", (a, c) => { })
                        .Show();
        }

        public void ShowRemoteEnrollDisabled()
        {
            // display error
            TransactionManager.LogDebug("**LoginFragment** : ShowRemoteEnrollDisabled");

            new AndroidX.AppCompat.App.AlertDialog.Builder(this)
                        .SetTitle("Unable To Connect")
                        .SetMessage("In order to use this app, you must activate it through your Online Banking site.  Please log on to the website to activate then try again.")
                        .SetPositiveButton("Ok", (a, c) => { })
                        .Show();
        }

        /// <summary>
        /// Decides whether the logged-in screen shows the newsfeed. No response turns it off.
        /// Otherwise it shows when ShowAlways is set or the ID changed. For example, a stored "5"
        /// and a response ID of 6 give "True" and store "6", so the next login with ID 6 gives
        /// "False" unless ShowAlways is set.
        /// </summary>
        public async Task<bool> GetNewsfeed()
        {
            var response = await Task.Run(() =>
            {
                return TransactionManager.GetNewsfeedResponse();
            });

            if (response == null)
            {
                Settings.Instance.DisplayNewsfeed = "False";
            }
            else
            {
                // check newsfeed id or showAlways
                if (response.ShowAlways || (Settings.Instance.NewsfeedID != response.NewsfeedID.ToString()))
                {
                    Settings.Instance.DisplayNewsfeed = "True";
                }
                else
                {
                    Settings.Instance.DisplayNewsfeed = "False";
                }

                // load view
                Settings.Instance.NewsfeedID = response.NewsfeedID.ToString();
                Settings.Instance.NewsfeedHtml = response.NewsfeedHTML;
            }

            return true;
        }

        /// <summary>
        /// A null list gives an empty list. Each entry is base64-decoded and passed to
        /// BitmapFactory. Bad base64 throws FormatException, and bytes that do not decode as an
        /// image add a null bitmap.
        /// </summary>
        private List<Android.Graphics.Bitmap> ConvertToImages(List<string> stringImages)
        {
            List<Android.Graphics.Bitmap> images = new List<Android.Graphics.Bitmap>();

            if (stringImages != null)
            {
                foreach (string image in stringImages)
                {
                    // convert from base64 string to bitmap
                    byte[] decodedString = System.Convert.FromBase64String(image);
                    images.Add(Android.Graphics.BitmapFactory.DecodeByteArray(decodedString, 0, decodedString.Length));
                }
            }

            return images;
        }

        /// <summary>
        /// Repeated calls do not stack dialogs. The text applies only when a new dialog is created,
        /// so a call asking for "Checking Agreements..." while "Processing..." is showing leaves
        /// "Processing...".
        /// </summary>
        public void ShowProgressDialog(string text = "Processing...")
        {
            if ((progressDialog == null) || !progressDialog.IsShowing)
            {
                progressDialog = ProgressDialog.Show(this, null, text);
            }
        }

        /// <summary>
        /// One call closes the dialog no matter how many Show calls came before it.
        /// </summary>
        public void HideProgressDialog()
        {
            if (progressDialog != null)
            {
                progressDialog.Dismiss();
                progressDialog = null;
            }
        }

        /// <summary>
        /// The empty override stops Back from finishing the login activity.
        /// </summary>
        public override void OnBackPressed()
        {
            // do nothing
        }

        /// <summary>
        /// Static, so it can be called without an activity instance. The update flag is raised only
        /// when a different token was stored before and the server reports a token for this
        /// DeviceID. The new token is stored in every case.
        /// </summary>
        public static void OnNewToken(string token)
        {
            //Check For Firebase Token here. Only update if it's different and the user was active on this device.
            if (!string.IsNullOrWhiteSpace(Settings.Instance.FirebaseToken) && Settings.Instance.FirebaseToken != token)
            {
                if (TransactionManager.HasFirebaseToken(Settings.Instance.DeviceID))
                {
                    Settings.Instance.FirebaseTokenHasBeenUpdated = "true";
                }
            }

            Settings.Instance.FirebaseToken = token;
        }

        public static void OnMessageReceived(RemoteMessage message)
        {
        }

        /// <summary>
        /// Adds the menu only if no fragment tagged "menu" is attached. The flag stays set for 200
        /// ms, so taps during the slide-in animation do nothing.
        /// </summary>
        public async void ShowMenu()
        {
            if (!doingStuff)
            {
                doingStuff = true;
                if (this.SupportFragmentManager.FindFragmentByTag("menu") == null)
                {
                    FragmentTransaction ft = this.SupportFragmentManager.BeginTransaction();
                    ft.SetCustomAnimations(Resource.Animation.to_right_entr_anim, Resource.Animation.to_right_exit_anim);
                    ft.Add(relativeLayout.Id, menuBeforeLoginFragment, "menu");
                    ft.Commit();
                    await System.Threading.Tasks.Task.Delay(200);
                }
                doingStuff = false;
            }
        }

        /// <summary>
        /// Called by the menu fragment through the callback given in AddMenu. It uses the same busy
        /// flag and delay as ShowMenu.
        /// </summary>
        public async void HideMenu()
        {
            if (!doingStuff)
            {
                doingStuff = true;
                //Instead of a close button the menu can only be moved to the left.
                FragmentTransaction ft = this.SupportFragmentManager.BeginTransaction();
                ft.SetCustomAnimations(Resource.Animation.to_right_entr_anim, Resource.Animation.to_right_exit_anim);
                ft.Remove(menuBeforeLoginFragment);
                ft.Commit();
                await System.Threading.Tasks.Task.Delay(200);
                doingStuff = false;
            }
        }

        //Regardless of where we are in the app these buttons need to be able to switch the sections visible. So each
        //one needs to close and open the other sections if needed.
        public void ShowLoginScreen()
        {
            // Closing contact or quick balance restores the column, and the reset fragment's view
            // too when that fragment is showing. An open reset fragment is removed and the user-ID
            // stage rebuilt without auto-submit.
            if (contactUsFragment.IsVisible)
            {
                linearLayout.Visibility = ViewStates.Visible;

                if ((passwordResetFragment != null) && passwordResetFragment.IsVisible)
                {
                    passwordResetFragment.View.Visibility = ViewStates.Visible;
                }

                FragmentTransaction fragmentTransaction = this.SupportFragmentManager.BeginTransaction();
                fragmentTransaction.Remove(contactUsFragment);
                fragmentTransaction.Commit();
            }
            else if (quickBalanceFragment.IsVisible)
            {
                linearLayout.Visibility = ViewStates.Visible;

                if ((passwordResetFragment != null) && passwordResetFragment.IsVisible)
                {
                    passwordResetFragment.View.Visibility = ViewStates.Visible;
                }

                FragmentTransaction fragmentTransaction = this.SupportFragmentManager.BeginTransaction();
                fragmentTransaction.Remove(quickBalanceFragment);
                fragmentTransaction.Commit();
            }
            else if ((passwordResetFragment != null) && passwordResetFragment.IsVisible)
            {
                linearLayout.Visibility = ViewStates.Visible;

                FragmentTransaction fragmentTransaction = this.SupportFragmentManager.BeginTransaction();
                fragmentTransaction.Remove(passwordResetFragment);
                ShowUserID(false);
                fragmentTransaction.Commit();
            }
            else
            {
                ShowUserID(false);
            }

            // Covers a column left empty, for example after the reset link cleared it, by
            // rebuilding the user-ID stage.
            if (linearLayout.ChildCount == 0)
            {
                ShowUserID(false);
            }
        }

        /// <summary>
        /// Opens the contact fragment from any state, using the same rules as the globe button, and
        /// then switches to the named tab. An unknown tab name leaves the tab as it is.
        /// </summary>
        public void ShowContactScreen(string tabName)
        {
            if (contactUsFragment.IsVisible)
            {
                //do nothing
            }
            else if (quickBalanceFragment.IsVisible)
            {
                FragmentTransaction fragmentTransaction2 = this.SupportFragmentManager.BeginTransaction();
                fragmentTransaction2.Remove(quickBalanceFragment);
                fragmentTransaction2.Add(relativeLayout.Id, contactUsFragment, "ContactUsFragment");
                // CommitNow attaches the fragment synchronously, so the tab method called below
                // acts on an added fragment.
                fragmentTransaction2.CommitNow();
            }
            else if ((passwordResetFragment != null) && passwordResetFragment.IsVisible)
            {
                linearLayout.Visibility = ViewStates.Visible;

                if (passwordResetFragment != null)
                {
                    passwordResetFragment.View.Visibility = ViewStates.Gone;
                }
                FragmentTransaction fragmentTransaction2 = this.SupportFragmentManager.BeginTransaction();
                fragmentTransaction2.Add(relativeLayout.Id, contactUsFragment, "ContactUsFragment");
                fragmentTransaction2.CommitNow();
            }
            else
            {
                linearLayout.Visibility = ViewStates.Gone;

                FragmentTransaction fragmentTransaction3 = this.SupportFragmentManager.BeginTransaction();
                fragmentTransaction3.Add(relativeLayout.Id, contactUsFragment, "ContactUsFragment");
                fragmentTransaction3.CommitNow();
            }

            //Get the correct Contact Tab
            switch (tabName)
            {
                case "locations":
                    contactUsFragment.ShowLocations();
                    break;
                case "phoneNumbers":
                    contactUsFragment.ShowPhoneNumbers();
                    break;
                case "contactUs":
                    contactUsFragment.ShowEmail();
                    break;
                case "atm":
                    contactUsFragment.ShowATMs();
                    break;
                case "aboutUs":
                    contactUsFragment.ShowAboutUs();
                    break;
            }
        }
    }
}
