/*
 * Builds the whole "session ended" screen in code over a splash image: the bank logo, a centred
 * message, a menu button and a row of three bottom buttons. A single RelativeLayout is both the
 * root view and the container for the quick-balance, contact-us and menu fragments. Opening a
 * quick-balance or contact fragment hides the message column, and closing one shows it again.
 * ShowMenu and HideMenu share the doingStuff flag, so only one menu animation runs at a time.
 * Leaving by the back key, the home button or the menu's login item starts LoginActivity and
 * finishes this one.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using FragmentTransaction = AndroidX.Fragment.App.FragmentTransaction;
using MobileBanking = AndroidMobileBanking;

namespace AndroidMobileBanking {
    /// <summary>
    /// NoHistory drops this activity from the back stack once the user leaves it. Declaring these
    /// configuration changes stops rotation from recreating the activity, so OnCreate does not run
    /// again on rotation.
    /// </summary>
    [Activity (Label = "LogoutActivity", Theme = "@style/NoTitleNoActionBar", NoHistory = true, ScreenOrientation = Android.Content.PM.ScreenOrientation.Sensor, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenLayout | Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.SmallestScreenSize)]
    public class LogoutActivity : AppCompatActivity {
        RelativeLayout relativeLayout;
        LinearLayout linearLayout;
        MenuBeforeLoginFragment menuBeforeLoginFragment;

        float density { get; set; }

        QuickBalanceFragment quickBalanceFragment = new QuickBalanceFragment();
        ContactUsFragment contactUsFragment = new ContactUsFragment();

        protected override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
            // Phones are locked to portrait, while tablets keep the Sensor orientation set in the
            // attribute.
            if (!AndroidMobileBanking.IsTablet(this)) {
                RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;
            }

            // The window feature has to be requested before SetContentView at the end of OnCreate.
            RequestWindowFeature(WindowFeatures.NoTitle);

            //get device metrics
            DisplayMetrics displaymetrics = new DisplayMetrics();
            WindowManager.DefaultDisplay.GetMetrics(displaymetrics);
            // Density converts dp to pixels throughout this class; at density 2.0 the 310dp logo
            // is 620 pixels wide.
            density = displaymetrics.Density;

            // The generated Id lets this layout act as the container that every fragment
            // transaction below adds to.
            relativeLayout = new RelativeLayout(this) {
                Id = View.GenerateViewId()
            };

            //background
            ImageView imageView = new ImageView(this) {
                Id = View.GenerateViewId()
            };
            // The splash image fills the whole screen, and CenterCrop crops it instead of
            // stretching it.
            Bitmap bitmap = AndroidMobileBanking.StringToBitmap(MobileBanking.Settings.Instance.Splash);
            BitmapDrawable drawable = new BitmapDrawable(Resources, bitmap);
            imageView.SetScaleType(ImageView.ScaleType.CenterCrop);
            imageView.SetImageDrawable(drawable);
            RelativeLayout.LayoutParams layoutParams = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.MatchParent);
            imageView.LayoutParameters = layoutParams;
            relativeLayout.AddView(imageView);

            // This column holds only the message. The fragment handlers hide it while a fragment
            // covers the screen.
            linearLayout = new LinearLayout(this);
            linearLayout.Orientation = Android.Widget.Orientation.Vertical;
            LinearLayout.LayoutParams linearLayoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
            linearLayout.LayoutParameters = linearLayoutParams;
            relativeLayout.AddView(linearLayout);

            //logo
            ImageView bankLogo = new ImageView(this);
            bankLogo.SetScaleType(ImageView.ScaleType.FitXy);
            bankLogo.SetAdjustViewBounds(true);
            Bitmap bitmap1 = AndroidMobileBanking.StringToBitmap(MobileBanking.Settings.Instance.BankLogoLogin);
            BitmapDrawable drawable1 = new BitmapDrawable(Resources, bitmap1);
            bankLogo.SetImageDrawable(drawable1);

            // The logo is 310dp wide with its height following the bitmap, and its 125 top margin
            // is in raw pixels rather than scaled by density.
            layoutParams = new RelativeLayout.LayoutParams((int)(310 * density), LinearLayout.LayoutParams.WrapContent);
            layoutParams.SetMargins(0, 125, 0, 0);
            layoutParams.AddRule(LayoutRules.AlignParentTop);
            layoutParams.AddRule(LayoutRules.CenterHorizontal);
            bankLogo.LayoutParameters = layoutParams;
            relativeLayout.AddView(bankLogo);

            TextView message = new TextView(this);
            message.Text = "Your session has ended.";
            message.TextAlignment = TextAlignment.Center;
            // Boolean.Parse accepts "true" or "false" in any case and throws on any other text. A
            // true value means white text over the splash.
            if (Boolean.Parse(MobileBanking.Settings.Instance.LoginIconsLight)) {
                message.SetTextColor(Color.White);
            } else {
                message.SetTextColor(Color.Black);
            }
            linearLayoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
            linearLayoutParams.Gravity = GravityFlags.Center;
            // The message sits a quarter of the screen height down; on a 1920-pixel-tall screen
            // that is a 480-pixel top margin.
            linearLayoutParams.SetMargins(0, displaymetrics.HeightPixels / 4, 0, 0);
            message.LayoutParameters = linearLayoutParams;
            linearLayout.AddView(message);

            // These run after the message column is added, so their views come later in the
            // RelativeLayout and are drawn on top of it.
            AddMenu();
            AddBottomButtons();

            SetContentView(relativeLayout);
        }

        public void AddMenu() {
            // The menu gets this activity's HideMenu as its close callback, so closing from inside
            // the menu goes through the same animation guard.
            menuBeforeLoginFragment = new MenuBeforeLoginFragment(HideMenu);


            ImageButton menuButton = new ImageButton(this) {
                Id = View.GenerateViewId()
            };
            menuButton.Click += (sender, e) =>
                ShowMenu();

            if (Boolean.Parse(MobileBanking.Settings.Instance.LoginIconsLight)) {
                menuButton.SetImageResource(Resource.Drawable.ic_menu_white_48dp);
            } else {
                menuButton.SetImageResource(Resource.Drawable.ic_menu_black_48dp);
            }
            menuButton.Background = null;
            menuButton.SetPadding((int)(5 * density), (int)(5 * density), (int)(5 * density), (int)(5 * density));
            menuButton.SetScaleType(ImageView.ScaleType.FitCenter);

            // The menu button is a 36dp square, 12dp from the top and right edges.
            RelativeLayout.LayoutParams layoutParams = new RelativeLayout.LayoutParams((int)(36 * density), (int)(36 * density));
            layoutParams.SetMargins(0, (int)(12 * density), (int)(12 * density), 0);
            layoutParams.AddRule(LayoutRules.AlignParentTop);
            layoutParams.AddRule(LayoutRules.AlignParentRight);
            layoutParams.AddRule(LayoutRules.CenterVertical);
            menuButton.LayoutParameters = layoutParams;
            relativeLayout.AddView(menuButton);
        }

        /// <summary>
        /// Adds home, quick balance and contact buttons in that order. The child index of each one
        /// is relied on at the end of this method.
        /// </summary>
        public void AddBottomButtons() {
            LinearLayout layout = new LinearLayout(this);
            layout.Orientation = Android.Widget.Orientation.Horizontal;
            RelativeLayout.LayoutParams layoutParams = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.WrapContent, RelativeLayout.LayoutParams.WrapContent);
            layoutParams.AddRule(LayoutRules.CenterHorizontal);
            layoutParams.AddRule(LayoutRules.AlignParentBottom);
            layout.LayoutParameters = layoutParams;

            LinearLayout.LayoutParams linearLayoutParams;

            ImageButton imageButton = new ImageButton(this);
            imageButton.SetImageResource(Resource.Drawable.home);
            imageButton.SetBackgroundColor(Color.Transparent);
            imageButton.SetScaleType(ImageView.ScaleType.FitCenter);
            // Home first closes whichever fragment is open and brings the message back. Only when
            // neither fragment is visible does it go to the login screen.
            imageButton.Click += (sender, e) => {
                if (contactUsFragment.IsVisible) {
                    linearLayout.Visibility = ViewStates.Visible;
                    FragmentTransaction ft = SupportFragmentManager.BeginTransaction();
                    ft.Remove(contactUsFragment);
                    ft.Commit();
                } else if (quickBalanceFragment.IsVisible) {
                    linearLayout.Visibility = ViewStates.Visible;
                    FragmentTransaction ft = SupportFragmentManager.BeginTransaction();
                    ft.Remove(quickBalanceFragment);
                    ft.Commit();
                } else {
                    StartActivity(typeof(LoginActivity));
                    Finish();
                }
            };

            linearLayoutParams = new LinearLayout.LayoutParams((int)(58 * density), (int)(58 * density));
            layout.AddView(imageButton, linearLayoutParams);

            imageButton = new ImageButton(this);
            imageButton.SetImageResource(Resource.Drawable.most_popular);
            imageButton.SetBackgroundColor(Color.Transparent);
            imageButton.SetScaleType(ImageView.ScaleType.FitCenter);
            // Quick balance toggles. If contact-us is open, one transaction swaps it for quick
            // balance, and the message stays hidden.
            imageButton.Click += (sender, e) => {
                if (quickBalanceFragment.IsVisible) {
                    linearLayout.Visibility = ViewStates.Visible;
                    FragmentTransaction ft = SupportFragmentManager.BeginTransaction();
                    ft.Remove(quickBalanceFragment);
                    ft.Commit();
                } else if (contactUsFragment.IsVisible) {
                    FragmentTransaction ft = SupportFragmentManager.BeginTransaction();
                    ft.Remove(contactUsFragment);
                    ft.Add(relativeLayout.Id, quickBalanceFragment, "QuickBalanceFragment");
                    ft.Commit();
                } else {
                    linearLayout.Visibility = ViewStates.Gone;
                    FragmentTransaction ft = SupportFragmentManager.BeginTransaction();
                    ft.Add(relativeLayout.Id, quickBalanceFragment, "QuickBalanceFragment");
                    ft.Commit();
                }
            };

            linearLayoutParams = new LinearLayout.LayoutParams((int)(58 * density), (int)(58 * density));
            // Only the middle button has side margins, which put 5dp of space on each side of it.
            linearLayoutParams.SetMargins((int)(5 * density), 0, (int)(5 * density), 0);
            layout.AddView(imageButton, linearLayoutParams);

            // Invisible rather than Gone keeps its 58dp slot, so the home and contact buttons keep
            // their positions when quick balance is turned off.
            if (!Boolean.Parse(MobileBanking.Settings.Instance.SnapBalanceEnabled)) {
                imageButton.Visibility = ViewStates.Invisible;
            }

            imageButton = new ImageButton(this);
            imageButton.SetImageResource(Resource.Drawable.contact_phone);
            imageButton.SetBackgroundColor(Color.Transparent);
            imageButton.SetScaleType(ImageView.ScaleType.FitCenter);
            // Mirrors the quick-balance handler, with the roles of the two fragments swapped.
            imageButton.Click += (sender, e) => {
                if (contactUsFragment.IsVisible) {
                    linearLayout.Visibility = ViewStates.Visible;
                    FragmentTransaction ft = SupportFragmentManager.BeginTransaction();
                    ft.Remove(contactUsFragment);
                    ft.Commit();
                } else if (quickBalanceFragment.IsVisible) {
                    FragmentTransaction ft = SupportFragmentManager.BeginTransaction();
                    ft.Remove(quickBalanceFragment);
                    ft.Add(relativeLayout.Id, contactUsFragment, "ContactUsFragment");
                    ft.Commit();
                } else {
                    linearLayout.Visibility = ViewStates.Gone;
                    FragmentTransaction ft = SupportFragmentManager.BeginTransaction();
                    ft.Add(relativeLayout.Id, contactUsFragment, "ContactUsFragment");
                    ft.Commit();
                }
            };

            linearLayoutParams = new LinearLayout.LayoutParams((int)(58 * density), (int)(58 * density));
            layout.AddView(imageButton, linearLayoutParams);

            relativeLayout.AddView(layout);

            // Swaps in the dark icons by child index 0, 1 and 2, which matches the order the
            // buttons were added above.
            if (!Boolean.Parse(MobileBanking.Settings.Instance.LoginIconsLight)) {
                ((ImageButton)layout.GetChildAt(0)).SetImageResource(Resource.Drawable.home_black);
                ((ImageButton)layout.GetChildAt(1)).SetImageResource(Resource.Drawable.most_popular_black);
                ((ImageButton)layout.GetChildAt(2)).SetImageResource(Resource.Drawable.contact_phone_black);
            }
        }

        /// <summary>
        /// Back always leads to the login screen instead of the default back behaviour.
        /// </summary>
        public override void OnBackPressed() {
            StartActivity(typeof(LoginActivity));
            Finish();
        }

        /// <summary>
        /// Called by the menu fragment when its login item is tapped.
        /// </summary>
        public void ShowLoginScreen() {
            StartActivity(typeof(LoginActivity));
            Finish();
        }

        /// <summary>
        /// Shows contact-us and then selects the tab named by tabName. If the fragment is already
        /// visible, it only switches the tab.
        /// </summary>
        public void ShowContactScreen(string tabName) {
            if (contactUsFragment.IsVisible) {

            } else if (quickBalanceFragment.IsVisible) {
                FragmentTransaction ft = SupportFragmentManager.BeginTransaction();
                ft.Remove(quickBalanceFragment);
                ft.Add(relativeLayout.Id, contactUsFragment, "ContactUsFragment");
                // CommitNow attaches the fragment synchronously, so the tab methods in the switch
                // below run on an attached fragment.
                ft.CommitNow();
            } else {
                linearLayout.Visibility = ViewStates.Gone;
                FragmentTransaction ft = SupportFragmentManager.BeginTransaction();
                ft.Add(relativeLayout.Id, contactUsFragment, "ContactUsFragment");
                ft.CommitNow();
            }
            // A tabName outside these five cases leaves contact-us open without selecting any tab.
            switch (tabName) {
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

        /// <summary>
        /// A tap while doingStuff is set is ignored. The "menu" tag lookup means a second tap never
        /// adds the fragment twice.
        /// </summary>
        public async void ShowMenu() {
            if (!doingStuff) {
                doingStuff = true;
                if (SupportFragmentManager.FindFragmentByTag("menu") == null) {
                    FragmentTransaction ft = SupportFragmentManager.BeginTransaction();
                    ft.SetCustomAnimations(Resource.Animation.slide_in_from_left, Resource.Animation.slide_out_from_left);
                    ft.Add(relativeLayout.Id, menuBeforeLoginFragment, "menu");
                    ft.Commit();

                    // Keeps the flag set for 200ms while the slide animation plays, so a quick
                    // HideMenu call in that time does nothing.
                    await Task.Delay(200);
                }
                doingStuff = false;
            }
        }

        /// <summary>
        /// Shared busy flag for ShowMenu and HideMenu. It is set for the length of a menu
        /// transition.
        /// </summary>
        bool doingStuff = false;

        /// <summary>
        /// Removes the menu with the same slide animations and the same 200ms guard that ShowMenu
        /// uses.
        /// </summary>
        public async void HideMenu() {
            if (!doingStuff) {
                doingStuff = true;
                FragmentTransaction ft = SupportFragmentManager.BeginTransaction();
                ft.SetCustomAnimations(Resource.Animation.slide_in_from_left, Resource.Animation.slide_out_from_left);
                ft.Remove(menuBeforeLoginFragment);
                ft.Commit();

                await Task.Delay(200);
                doingStuff = false;
            }
        }
    }
}
