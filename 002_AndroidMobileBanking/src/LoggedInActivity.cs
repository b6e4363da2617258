/*
 * Hosts the signed-in part of the app as one activity that swaps fragments in a single container,
 * checks server-driven challenges before sections open, and runs the inactivity logout countdown.
 * OnCreate draws a splash and logo, then AfterCreate loads session flags off the UI thread and
 * lands on the account list through ShowMenuFragment. ShowMenuFragment recreates the chosen
 * section's fragment and either shows it through ShowFragment or first routes through the shared
 * challenge fragment. Showing the account list calls CheckIfScreensNeedShown, which shows pending
 * forced screens in a fixed priority and then one-time prompts. BackActions holds back handlers
 * whose last entry the back button invokes before it offers logout, and the timeout path runs from
 * ShowTimeout through a wake lock and a countdown dialog that either extends the session or logs
 * off.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Android.App;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Util;
using DataAccess;
using DeviceBanking.DTO;
using Android.Gms.Tasks;
using Firebase.Messaging;
using Android.Gms.Common;
using Android.Graphics.Drawables;
using Android.Graphics;
using AndroidX.AppCompat.App;
using FragmentX = AndroidX.Fragment.App.Fragment;
using FragmentTransaction = AndroidX.Fragment.App.FragmentTransaction;
using FragmentManager = AndroidX.Fragment.App.FragmentManager;
using AlertDialog = Android.App.AlertDialog;
using Task = System.Threading.Tasks.Task;

namespace AndroidMobileBanking
{
	/// <summary>
	/// ConfigurationChanges lists orientation and screen size changes, so Android delivers them to
	/// this running activity instead of destroying and recreating it; the fragments, timer, wake
	/// lock and dialogs held in fields therefore survive a rotation. Sensor orientation applies to
	/// tablets only, because OnCreate pins phones to portrait.
	/// </summary>
	[Activity(Label = "LoggedInActivity", Theme = "@style/NoTitleNoActionBar", ScreenOrientation = ScreenOrientation.Sensor, ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenLayout | global::Android.Content.PM.ConfigChanges.ScreenSize | global::Android.Content.PM.ConfigChanges.SmallestScreenSize)]
    public class LoggedInActivity : AppCompatActivity, ITimeoutListener, ITimerConnector, IOnCompleteListener
    {

		/// <summary>
		/// Fragments that ShowFragment removes from the main container before adding the next one;
		/// after each ShowFragment call it holds only the fragment just shown. Fragments added
		/// directly by ShowChangeEmail or ShowMenu are not tracked here.
		/// </summary>
		List<FragmentX> allFragments = new List<FragmentX>();

        #region Globals
        /// <summary>
        /// Countdown dialog built by CreateTimeoutDialog; OnPause dismisses it and OnResume
        /// rebuilds it from the running timer, so the field can point to a dismissed dialog.
        /// </summary>
        private FixedDialog timeoutDialog;
        /// <summary>
        /// Logout countdown started by ShowTimeout; it is null whenever no countdown is running,
        /// and OnResume uses that null to choose between binding the timer service and restoring
        /// the dialog.
        /// </summary>
        private Timer timer;
        /// <summary>
        /// Service connection created by StartTimeoutTimer and passed to BindService; OnDestroy
        /// unbinds through it and then calls its Clean method.
        /// </summary>
        private FragmentTimerConnection timeoutConnection;
        /// <summary>
        /// Partial wake lock held only while the logout countdown runs, so the countdown can
        /// continue while the screen is off; OnCreate makes it non-reference-counted.
        /// </summary>
        private PowerManager.WakeLock wakeLock;
        /// <summary>
        /// Service and Bound are set from outside this class; here Service is only used to reset
        /// the timer when non-null, and Bound only decides whether OnDestroy unbinds.
        /// </summary>
        public TimerService Service { get; set; }
        public bool Bound { get; set; }
        /// <summary>
        /// True between OnResume and OnPause; timer text updates and the LogoutActivity launch in
        /// OnTimeout are skipped while it is false.
        /// </summary>
        public bool IsVisible { get; set; }
        /// <summary>
        /// Lets the Shortcuts start screen setting redirect only the first time
        /// CheckIfScreensNeedShown reaches that branch; later visits to the account list stay
        /// there.
        /// </summary>
        private bool isFirstTime = true;

        /// <summary>
        /// Notification channel ID that CreateNotificationChannel registers on API 26 and above.
        /// </summary>
        internal static readonly String CHANNEL_ID = "Mobile_Banking_Channel";
        internal static readonly int NOTIFICATION_ID = 100;

        /// <summary>
        /// Limits the password expiration warning to once for the life of this activity.
        /// </summary>
        private bool alreadyShownExpirationDialog = false;

        /// <summary>
        /// Guards ShowMenu and HideMenu: while one menu transaction and its 200 ms wait are in
        /// progress, further show or hide calls return without doing anything.
        /// </summary>
        private bool doingStuff = false;

        /// <summary>
        /// The fragment last shown through ShowFragment, or the challenge fragment set in
        /// AfterCreate; ShowMenuFragment checks its runtime type to recognise the account overview.
        /// </summary>
        public FragmentX currentFragment { get; set; }

        /// <summary>
        /// Menu section now showing, or NonMenuFragment for challenge, forced-change, project,
        /// newsfeed and similar screens. ShowMenuFragment treats a request for the same type as a
        /// request to just close the menu, so setting NonMenuFragment forces the next selection to
        /// rebuild the screen.
        /// </summary>
        public MenuFragmentTypes.MenuFragmentType currentFragmentType { get; set; }

        /// <summary>
        /// Most recent alert shown by this activity; OnWindowFocusChanged checks it so that focus
        /// lost to this dialog does not hide the content.
        /// </summary>
        public AlertDialog alertDialog;

        /// <summary>
        /// mustChangeUsernameNonCIF and changePasswordResponse drive CheckIfScreensNeedShown, which
        /// clears their flags once the matching screen is shown; hasFirebaseToken only gates the
        /// push notification prompt.
        /// </summary>
        private bool mustChangeUsernameNonCIF { get; set; }
        private ChangePasswordResponse changePasswordResponse { get; set; }
        private bool hasFirebaseToken { get; set; }

        /// <summary>
        /// Created and removed only through ShowProgressDialog and HideProgressDialog, which keep
        /// at most one instance referenced here.
        /// </summary>
        private ProgressDialog progressDialog;

        /// <summary>
        /// Project to open after login, read in AfterCreate; CheckIfScreensNeedShown shows it once
        /// and then sets the field to null.
        /// </summary>
        private Project redirectProject;

        /// <summary>
        /// Stack of back handlers: OnBackPressed invokes the last entry without removing it, so
        /// each handler that closes an overlay must remove its own entry, as HideChangeEmail does.
        /// ShowMenuFragment replaces the list with an empty one on every menu navigation that
        /// passes the end-of-day check.
        /// </summary>
        public List<Action> BackActions = new List<Action>();
        /// <summary>
        /// Assigned outside this class and invoked by ShowMenuFragment when Accounts is chosen
        /// while the account overview is showing, so it must be set by then.
        /// </summary>
        public Action GoBackToAccountListFromAccountOverview { get; set; }
        /// <summary>
        /// Section fragments: ShowMenuFragment nulls most of them and recreates only the selected
        /// one, so at most one of those is non-null after a navigation. menuFragment,
        /// accountListFragment, challengeFragment, changeEmailFragment and newsfeedFragment are not
        /// cleared there.
        /// </summary>
        private MenuFragment menuFragment;
        private ShortcutsFragment shortcutsFragment;
        private AccountListFragment accountListFragment;
        private ScheduledTransfersFragment scheduledTransfersFragment;
        private DepositsFragment depositsFragment;
        private iPaySSOFragment iPaySSOFragment;
        private iPayScheduledFragment iPayBillPayFragment;
		private AlliedBillPayFragment alliedBillPayFragment;
        private CardControlListFragment cardControlFragment;
        private DocumentsFragment documentsFragment;
        private MoneyDesktopFragment moneyDesktopFragment;
        private P2PHistoryFragment p2pHistoryFragment;
        private MessagesListFragment messagesListFragment;
        private eAlertsListFragment eAlertsListFragment;
        private AuthorizeFragment authorizeFragment;
        private UserAdminFragment userAdminFragment;
        private SettingsFragment settingsFragment;
        private AboutUsFragment aboutUsFragment;
        private NewsfeedFragment newsfeedFragment;
        private ChallengeFragment challengeFragment;
        private ChangeEmailFragment changeEmailFragment;
        /// <summary>
        /// rl_Main holds the fragments and rl_Secure is the alternate layout; OnWindowFocusChanged
        /// shows exactly one of them at a time.
        /// </summary>
        private RelativeLayout rl_Main;
        private RelativeLayout rl_Secure;
    public FragmentManager currentChildFragmentManager { get; set; }
	    #endregion

        protected override async void OnCreate(Bundle savedInstanceState)
        {
																								   
            base.OnCreate(savedInstanceState);

            // Phones are locked to portrait here, overriding the Sensor orientation in the
            // attribute; tablets keep rotating.
            if (!AndroidMobileBanking.IsTablet(this))
            {
	            // potrait only for phones
	            RequestedOrientation = ScreenOrientation.Portrait;
            }


            // Initialises the MAUI platform helpers with this activity; OnRequestPermissionsResult
            // forwards permission results back to them.
            Microsoft.Maui.ApplicationModel.Platform.Init(this, savedInstanceState);
					   
            RequestWindowFeature(WindowFeatures.NoTitle);
					  
            Colors.loggedInActivity = this;


	        // Screen density converts the logo width from dp to pixels below.
	        var metrics = new DisplayMetrics();
	        WindowManager.DefaultDisplay.GetMetrics(metrics);
	        var density = metrics.Density;

	        // The layout is inflated by hand rather than through SetContentView with a resource
	        // ID, so its containers can be filled before it becomes the content view.
	        LayoutInflater inflater = LayoutInflater.FromContext(this);
	        View view = inflater.Inflate(Resource.Layout.logged_in, null);

	        RelativeLayout Main = view.FindViewById<RelativeLayout>(Resource.Id.rl_Main);
	        rl_Main = Main;
	        RelativeLayout Secure = view.FindViewById<RelativeLayout>(Resource.Id.rl_Secure);
	        rl_Secure = Secure;

	        // The splash image is added first so it sits below the logo in the RelativeLayout's
	        // drawing order; CenterCrop fills the container and trims whatever overflows.
	        ImageView backgroundImageView = new ImageView(this) { Id = View.GenerateViewId() };
	        var image = AndroidMobileBanking.StringToBitmap(Settings.Instance.Splash);
	        BitmapDrawable drawable = new BitmapDrawable(this.Resources, image);
	        backgroundImageView.SetScaleType(ImageView.ScaleType.CenterCrop);
	        backgroundImageView.SetImageDrawable(drawable);
	        RelativeLayout.LayoutParams backgroundLayoutParams = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent,
		        RelativeLayout.LayoutParams.MatchParent);
	        backgroundImageView.LayoutParameters = backgroundLayoutParams;
	        Main.AddView(backgroundImageView);

	        ImageView logoImageView = new ImageView(this);
	        logoImageView.SetScaleType(ImageView.ScaleType.FitXy);
	        logoImageView.SetAdjustViewBounds(true);
	        var bitmap = AndroidMobileBanking.StringToBitmap(Settings.Instance.BankLogoLogin);
	        BitmapDrawable drawable2 = new BitmapDrawable(this.Resources, bitmap);
	        logoImageView.SetImageDrawable(drawable2);

	        // Logo width is 310 dp scaled to pixels, e.g. density 2.0 gives 620 px; the 125 top
	        // margin is applied as raw pixels without density scaling.
	        RelativeLayout.LayoutParams logoLayoutParams = new RelativeLayout.LayoutParams((int)(310 * density), RelativeLayout.LayoutParams.WrapContent);
	        logoLayoutParams.SetMargins(0, 125, 0, 0);
	        logoLayoutParams.AddRule(LayoutRules.AlignParentTop);
	        logoLayoutParams.AddRule(LayoutRules.CenterHorizontal);
	        logoImageView.LayoutParameters = logoLayoutParams;
	        Main.AddView(logoImageView);

            // Non-reference-counted, so the single Release in ReleaseWakeLock frees the lock
            // however many times ShowTimeout acquired it.
            wakeLock = PowerManager.FromContext(this).NewWakeLock(WakeLockFlags.Partial, "LogoutTimer");
            wakeLock.SetReferenceCounted(false);

	        SetContentView(view);

	        // The dialog stays up until ShowMenuFragment hides it at the end of AfterCreate.
	        ShowProgressDialog("Processing...");

        // AfterCreate runs on a thread-pool thread and is not awaited, so OnCreate returns while
        // session data loads.
        Task.Run(() => AfterCreate());
            
        }

		/// <summary>
		/// Runs on a thread-pool thread: places the challenge fragment, loads the session flags
		/// CheckIfScreensNeedShown later reads, sets up push notifications and then moves to the
		/// account list on the UI thread.
		/// </summary>
		public async void AfterCreate()
		{
			// The challenge fragment is created once here and reused for every challenge; it
			// becomes the initial currentFragment, which ShowMenuFragment reads with GetType, so
			// it must be set before that call.
			challengeFragment = new ChallengeFragment();
			FragmentTransaction transaction = SupportFragmentManager.BeginTransaction();

			transaction.Add(Resource.Id.rl_Main, challengeFragment, "challengeFragmfent");
			transaction.Commit();
			allFragments.Add(challengeFragment);
			currentFragment = challengeFragment;

			// NonMenuFragment ensures the first Accounts request is not taken as a reselection of
			// the current section.
			currentFragmentType = MenuFragmentTypes.MenuFragmentType.NonMenuFragment;

			redirectProject = TransactionManager.GetRedirectProject();

			// These server results must be in place before navigating, because the Accounts path
			// of ShowMenuFragment calls CheckIfScreensNeedShown, which reads them.
			mustChangeUsernameNonCIF = await Task.Run(() => TransactionManager.NeedChangeUserID());
			changePasswordResponse = await Task.Run(() => TransactionManager.NeedChangePassword());
			hasFirebaseToken = TransactionManager.HasFirebaseToken(Settings.Instance.DeviceID);

			// HideMenu and ShowMenuFragment are passed in as the menu's callbacks, so a menu
			// choice comes back through ShowMenuFragment.
			menuFragment = new MenuFragment(HideMenu, ShowMenuFragment);

			// Without Play Services the notification channel and push registration are skipped
			// entirely.
			if (IsPlayServicesAvailable())
			{
				CreateNotificationChannel();
				// The flag is a string; registration runs only when it equals "true", and
				// resetting it to "false" keeps the next AfterCreate from registering the same
				// token again.
				if (Settings.Instance.FirebaseTokenHasBeenUpdated == "true")
				{
					TransactionManager.RegisterForPushNotifications(
						Settings.Instance.FirebaseToken,
						Build.Model,
						Build.VERSION.Release,
						Settings.Instance.DeviceID);

					Settings.Instance.FirebaseTokenHasBeenUpdated = "false";
				}
			}

			// Fragment changes and dialogs must run on the UI thread, so the final navigation is
			// posted there.
			RunOnUiThread(() => ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.Accounts));
		}

        //  Replaces an existing fragment with the specified one...
		public void ShowFragment(FragmentX NewFragment)
		{						  
			// Removes every tracked fragment and the menu in one transaction, adds the new
			// fragment to rl_Main and commits synchronously with CommitNow, so the swap is done
			// and currentFragment updated before the caller continues. Overlays added outside
			// allFragments, such as the change email screen, are not removed.
			FragmentTransaction transaction = SupportFragmentManager.BeginTransaction();

			foreach (var fragment in allFragments)
			{
				transaction.Remove(fragment);
			}

			transaction.Remove(menuFragment);
			allFragments.Clear();
			allFragments.Add(NewFragment);
			transaction.Add(Resource.Id.rl_Main, NewFragment);
			transaction.CommitNow();
			currentFragment = NewFragment;
		}

		private void CreateNotificationChannel()
		{
			// NotificationChannel exists only from API 26 (O), so older versions skip channel
			// creation; creating a channel whose ID already exists updates it rather than adding a
			// second one.
			if (Build.VERSION.SdkInt < BuildVersionCodes.O)
			{
				// checks for API 26 or greater
			}
			else
			{
				var channel = new NotificationChannel(CHANNEL_ID, "FCM Notifications", NotificationImportance.Default)
				{
					Description = "Firebase Cloud Messages appear in this channel"
				};

				NotificationManager notificationManager = (NotificationManager)GetSystemService(Context.NotificationService);
				notificationManager.CreateNotificationChannel(channel);
			}
		}

		public bool IsPlayServicesAvailable()
		{
			// Toasts are posted with RunOnUiThread because this is called from AfterCreate on a
			// background thread. A user-resolvable code shows the library's message for it, any
			// other failure a generic message; both return false.
			int resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
			if (resultCode != ConnectionResult.Success)
			{
				if (GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
					RunOnUiThread(() => Toast.MakeText(this, GoogleApiAvailability.Instance.GetErrorString(resultCode), ToastLength.Long).Show());
				else
				{
					RunOnUiThread(() => Toast.MakeText(this, "Google Play Services are unavailable.", ToastLength.Long).Show());
				}
				return false;
			}
			else
			{
				return true;
			}
		}

        #region ShowFragment Functions

        // Creates the specified fragment and replaces the current one with it.
        public void ShowMenuFragment(MenuFragmentTypes.MenuFragmentType type)
        {
	        // The progress dialog is hidden first, so every call ends with it closed, including
	        // the startup dialog from OnCreate.
	        HideProgressDialog();
            // During end-of-day processing the Deposits choice only shows a toast and leaves the
            // current screen, menu and back handlers as they are.
            if (type == MenuFragmentTypes.MenuFragmentType.Deposits && TransactionManager.IsEOD())
            {
                // EOD Message
                Toast.MakeText(this, "End of Day: " + Settings.Instance.EodProcessingMessage, ToastLength.Long).Show();
            }
            else
            {

		        // Clear these to save memory
		        shortcutsFragment = null;
		        // Every cached section fragment except the account list is dropped before the
		        // requested one is created, so each visit to a section starts with a fresh
		        // instance.
		        scheduledTransfersFragment = null;
		        depositsFragment = null;
		        iPaySSOFragment = null;
		        iPayBillPayFragment = null;
				alliedBillPayFragment = null;
		        cardControlFragment = null;
		        documentsFragment = null;
		        moneyDesktopFragment = null;
		        p2pHistoryFragment = null;
		        messagesListFragment = null;
		        eAlertsListFragment = null;
		        authorizeFragment = null;
		        userAdminFragment = null;
		        settingsFragment = null;
		        aboutUsFragment = null;

		        GC.Collect();

                switch (type)
                {
                    case MenuFragmentTypes.MenuFragmentType.Shortcuts:
                        shortcutsFragment = new ShortcutsFragment();
                        break;
                    case MenuFragmentTypes.MenuFragmentType.Accounts:
                        // The account list is kept when leaving the account overview, so the
                        // existing list instance is the one assigned back to currentFragment
                        // below.
                        if (currentFragment.GetType() != typeof(AccountOverviewFragment))
                            accountListFragment = new AccountListFragment();
                        break;
                    case MenuFragmentTypes.MenuFragmentType.Transfers:
                        scheduledTransfersFragment = new ScheduledTransfersFragment();
                        break;
                    case MenuFragmentTypes.MenuFragmentType.Deposits:
                        depositsFragment = new DepositsFragment();
                        break;
                    case MenuFragmentTypes.MenuFragmentType.BillPay:
                        // Bill pay picks one of three fragments: the Allied one when
                        // AlliedBillPayEnabled is true, otherwise the iPay SSO one when
                        // iPaySSOEnabled is true, otherwise the iPay scheduled one. The second
                        // switch repeats the same test to show the one created here.
                        bool enabled = TransactionManager.SessionData.AlliedBillPayEnabled;

                        if (enabled)
                        {
	                        alliedBillPayFragment = new AlliedBillPayFragment();
                        }
                        else
                        {
	                        if (TransactionManager.SessionData.iPaySSOEnabled)
	                        {
		                        iPaySSOFragment = new iPaySSOFragment();

	                        }
	                        else
	                        {
		                        iPayBillPayFragment = new iPayScheduledFragment();

	                        }
                        }
                        break;
                    case MenuFragmentTypes.MenuFragmentType.CardControl:
                        cardControlFragment = new CardControlListFragment();
                        break;
                    case MenuFragmentTypes.MenuFragmentType.Documents:
                        documentsFragment = new DocumentsFragment();
                        break;
                    case MenuFragmentTypes.MenuFragmentType.MoneyDesktop:
                        moneyDesktopFragment = new MoneyDesktopFragment();
                        break;
                    case MenuFragmentTypes.MenuFragmentType.P2p:
                        p2pHistoryFragment = new P2PHistoryFragment();
                        break;
                    case MenuFragmentTypes.MenuFragmentType.Messages:
                        messagesListFragment = new MessagesListFragment();
                        break;
                    case MenuFragmentTypes.MenuFragmentType.eAlerts:
                        eAlertsListFragment = new eAlertsListFragment();
                        break;
                    case MenuFragmentTypes.MenuFragmentType.Authorize:
                        authorizeFragment = new AuthorizeFragment();
                        break;
                    case MenuFragmentTypes.MenuFragmentType.UserAdmin:
                        userAdminFragment = new UserAdminFragment();
                        break;
                    case MenuFragmentTypes.MenuFragmentType.Settings:
                        settingsFragment = new SettingsFragment();
                        break;
                    case MenuFragmentTypes.MenuFragmentType.AboutUs:
                        aboutUsFragment = new AboutUsFragment();
                        break;
                }

		        // Navigation starts a new back stack; handlers registered by the previous screen
		        // are discarded.
		        BackActions = new List<Action>();

		        // Choosing Accounts from the account overview hands control to the overview's
		        // callback and only closes the menu, without a new transaction or challenge check.
		        if (currentFragment.GetType() == typeof(AccountOverviewFragment) && type == MenuFragmentTypes.MenuFragmentType.Accounts)
		        {
			        GoBackToAccountListFromAccountOverview();
			        HideMenu();
			        currentFragment = accountListFragment;
		        }
		        else if (currentFragmentType == type )
                {
                    // Reselecting the section already shown just closes the menu.
                    HideMenu();
                }
                else
                {
	                // Sections mapped to Screen.Unknown skip the server challenge lookup, leaving
	                // challenges null.
	                var screenType = GetScreenTypeFromMenuFragmentType(type);
	                List<MultiKeyInput> challenges = null;
	                if (screenType != DeviceBanking.DTO.Screen.Unknown)
	                {
		                challenges = TransactionManager.GetMultiKeyChallengeForScreen(screenType);
	                }

	                // When challenges exist the shared challenge fragment is shown, with
	                // NonMenuFragment set so the retry is not taken as a reselection. On success
	                // ShowMenuFragment runs again for the same type, repeats the lookup and
	                // reaches the switch only when it returns none. Example: Transfers maps to
	                // QuickTransferScreen; a non-empty list shows the challenge, an empty one
	                // shows the scheduled transfers list directly.
	                if (challenges != null && challenges.Count > 0)
	                {
		                currentFragmentType = MenuFragmentTypes.MenuFragmentType.NonMenuFragment;
		                ShowFragment(challengeFragment);
		                challengeFragment.SuccessGoToScreen = () =>
		                {
			                ShowMenuFragment(type);
		                };
		                // SuccessGoToScreen is assigned before the inputs are loaded and
		                // processed, so the callback is in place whenever the challenge completes.
		                challengeFragment.LoadMultiKeyInputs(challenges);
		                challengeFragment.ProcessInputs();
                    }
                    else
                    {
		                // Each case records the section in currentFragmentType before showing the
		                // fragment the first switch created.
		                switch (type)
		                {
			                case MenuFragmentTypes.MenuFragmentType.Shortcuts:
				                currentFragmentType = MenuFragmentTypes.MenuFragmentType.Shortcuts;
				                ShowFragment(shortcutsFragment);
				                break;
			                case MenuFragmentTypes.MenuFragmentType.Accounts:
				                currentFragmentType = MenuFragmentTypes.MenuFragmentType.Accounts;
				                ShowFragment(accountListFragment);
				                // Only the Accounts case runs the post-login checks, so forced
				                // screens and prompts can appear whenever the account list is
				                // shown this way.
				                CheckIfScreensNeedShown();
				                break;
			                case MenuFragmentTypes.MenuFragmentType.Transfers:
				                currentFragmentType = MenuFragmentTypes.MenuFragmentType.Transfers;
				                ShowFragment(scheduledTransfersFragment);
				                break;
			                case MenuFragmentTypes.MenuFragmentType.Deposits:
				                currentFragmentType = MenuFragmentTypes.MenuFragmentType.Deposits;
				                ShowFragment(depositsFragment);
				                break;
			                case MenuFragmentTypes.MenuFragmentType.BillPay:
				                currentFragmentType = MenuFragmentTypes.MenuFragmentType.BillPay;
				                bool enabled = TransactionManager.SessionData.AlliedBillPayEnabled;

				                if (enabled)
				                {
					                ShowFragment(alliedBillPayFragment);
				                }
				                else
				                {
					                if (TransactionManager.SessionData.iPaySSOEnabled)
					                {
						                ShowFragment(iPaySSOFragment);
					                }
					                else
					                {
						                ShowFragment(iPayBillPayFragment);
					                }
				                }
				                break;
			                case MenuFragmentTypes.MenuFragmentType.CardControl:
				                currentFragmentType = MenuFragmentTypes.MenuFragmentType.CardControl;
				                ShowFragment(cardControlFragment);
				                break;
			                case MenuFragmentTypes.MenuFragmentType.Documents:
				                currentFragmentType = MenuFragmentTypes.MenuFragmentType.Documents;
				                ShowFragment(documentsFragment);
				                break;
			                case MenuFragmentTypes.MenuFragmentType.MoneyDesktop:
				                currentFragmentType = MenuFragmentTypes.MenuFragmentType.MoneyDesktop;
				                ShowFragment(moneyDesktopFragment);
				                break;
			                case MenuFragmentTypes.MenuFragmentType.P2p:
				                currentFragmentType = MenuFragmentTypes.MenuFragmentType.P2p;
				                ShowFragment(p2pHistoryFragment);
				                break;
			                case MenuFragmentTypes.MenuFragmentType.Messages:
				                currentFragmentType = MenuFragmentTypes.MenuFragmentType.Messages;
				                ShowFragment(messagesListFragment);
				                break;
			                case MenuFragmentTypes.MenuFragmentType.eAlerts:
				                currentFragmentType = MenuFragmentTypes.MenuFragmentType.eAlerts;
				                ShowFragment(eAlertsListFragment);
				                break;
			                case MenuFragmentTypes.MenuFragmentType.Authorize:
				                currentFragmentType = MenuFragmentTypes.MenuFragmentType.Authorize;
				                ShowFragment(authorizeFragment);
				                break;
			                case MenuFragmentTypes.MenuFragmentType.UserAdmin:
				                currentFragmentType = MenuFragmentTypes.MenuFragmentType.UserAdmin;
				                ShowFragment(userAdminFragment);
				                break;
			                case MenuFragmentTypes.MenuFragmentType.Settings:
				                currentFragmentType = MenuFragmentTypes.MenuFragmentType.Settings;
				                ShowFragment(settingsFragment);
				                break;
			                case MenuFragmentTypes.MenuFragmentType.AboutUs:
				                currentFragmentType = MenuFragmentTypes.MenuFragmentType.AboutUs;
				                ShowFragment(aboutUsFragment);
				                break;
		                }
                    }
                }
            }
        }

		/// <summary>
		/// Maps a menu section to the screen ID used for the challenge lookup. Shortcuts, Settings,
		/// AboutUs and any unlisted type map to Unknown, which ShowMenuFragment treats as needing
		/// no challenge; Authorize maps to TransferApprovalScreen.
		/// </summary>
		public DeviceBanking.DTO.Screen GetScreenTypeFromMenuFragmentType(MenuFragmentTypes.MenuFragmentType type)
		{
			switch (type)
			{
				case MenuFragmentTypes.MenuFragmentType.Shortcuts:
					return DeviceBanking.DTO.Screen.Unknown;
				case MenuFragmentTypes.MenuFragmentType.Accounts:
					return DeviceBanking.DTO.Screen.AccountInformationScreen;
				case MenuFragmentTypes.MenuFragmentType.Transfers:
					return DeviceBanking.DTO.Screen.QuickTransferScreen;
				case MenuFragmentTypes.MenuFragmentType.Deposits:
					return DeviceBanking.DTO.Screen.DepositScreen;
				case MenuFragmentTypes.MenuFragmentType.BillPay:
					return DeviceBanking.DTO.Screen.BillPayScreen;
				case MenuFragmentTypes.MenuFragmentType.CardControl:
					return DeviceBanking.DTO.Screen.CardControlScreen;
				case MenuFragmentTypes.MenuFragmentType.Documents:
					return DeviceBanking.DTO.Screen.DocumentScreen;
				case MenuFragmentTypes.MenuFragmentType.MoneyDesktop:
					return DeviceBanking.DTO.Screen.MoneyDesktopScreen;
				case MenuFragmentTypes.MenuFragmentType.P2p:
					return DeviceBanking.DTO.Screen.P2PScreen;
				case MenuFragmentTypes.MenuFragmentType.Messages:
					return DeviceBanking.DTO.Screen.MessagesScreen;
				case MenuFragmentTypes.MenuFragmentType.eAlerts:
					return DeviceBanking.DTO.Screen.eAlertsScreen;
				case MenuFragmentTypes.MenuFragmentType.Authorize:
					return DeviceBanking.DTO.Screen.TransferApprovalScreen;
				case MenuFragmentTypes.MenuFragmentType.UserAdmin:
					return DeviceBanking.DTO.Screen.UserAdminScreen;
				case MenuFragmentTypes.MenuFragmentType.Settings:
					return DeviceBanking.DTO.Screen.Unknown;
				case MenuFragmentTypes.MenuFragmentType.AboutUs:
					return DeviceBanking.DTO.Screen.Unknown;
			}
			return DeviceBanking.DTO.Screen.Unknown;
		}

        /// <summary>
        /// Passed as the completion callback to the forced password and user ID screens, so
        /// finishing them re-enters ShowMenuFragment and CheckIfScreensNeedShown picks the next
        /// pending screen.
        /// </summary>
        public void ShowAccountsScreen()
        {
            ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.Accounts);
        }

        public async void ShowChangeEmail()
        {
	        // The challenge lookup runs on a worker thread while the progress dialog is up; after
	        // the await the method continues on the UI thread, where the fragment work happens.
	        ShowProgressDialog();
            List<MultiKeyInput> challenges =
                await Task.Run(() => TransactionManager.GetMultiKeyChallengeForScreen(DeviceBanking.DTO.Screen.ConfirmEmailScreen));
                // With challenges pending, the challenge fragment replaces the current screen; its
                // success callback removes it and calls ShowChangeEmail again, which repeats the
                // lookup and opens the form once none are returned.
                if (challenges != null && challenges.Count > 0)
                {
                    ShowFragment(challengeFragment);
                    challengeFragment.SuccessGoToScreen = () =>
                    {
                        HideChallengeFragment();
                        ShowChangeEmail();
                    };
                    challengeFragment.LoadMultiKeyInputs(challenges);
                    challengeFragment.ProcessInputs();

                    HideProgressDialog();
                }
                else
                {
                    HideProgressDialog();
                    // The change email fragment is created once and reused; it is added on top of
                    // the current screen rather than through ShowFragment, so the screen below
                    // stays in place and allFragments does not track it.
                    if (changeEmailFragment == null)
                    {
                        changeEmailFragment = new ChangeEmailFragment();
                    }

                    changeEmailFragment.GoBack = () =>
                    {
                        HideChangeEmail();
                    };

                    var transaction = SupportFragmentManager.BeginTransaction();
                    // Registering HideChangeEmail lets the back button close the form;
                    // HideChangeEmail removes that entry itself.
                    BackActions.Add(HideChangeEmail);
                    transaction.Add(Resource.Id.rl_Main, changeEmailFragment, "changeEmailFragment");
                    transaction.Commit();
                }

        }

        public void HideChangeEmail()
        {
            FragmentTransaction transaction = SupportFragmentManager.BeginTransaction();

            // Requires the entry ShowChangeEmail added to still be the last one in BackActions,
            // since the last entry is the one removed.
            BackActions.RemoveAt(BackActions.Count - 1);
            transaction.Remove(changeEmailFragment);
            transaction.Commit();
        }

        public void HideChallengeFragment()
        {
            // Removes the challenge fragment synchronously and pops the last back handler as well,
            // so BackActions needs at least one entry when this runs.
            if (challengeFragment != null)
            {
                FragmentTransaction transaction = SupportFragmentManager.BeginTransaction();
                BackActions.RemoveAt(BackActions.Count - 1);
                transaction.Remove(challengeFragment);
                transaction.CommitNow();
            }
        }

        // Shows any pop up screens that should be shown next..
        public void CheckIfScreensNeedShown()
        {

            // Shows at most one full-screen step per call, in priority order: forced password
            // change, redirect project, forced user ID change, then newsfeed or the Shortcuts
            // redirect. Each forced step clears its own flag, and the password and user ID screens
            // return through ShowAccountsScreen, so repeated visits to the account list work
            // through the pending steps one at a time.
            if (changePasswordResponse != null && changePasswordResponse.NeedChangePassword)
            {
                currentFragmentType = MenuFragmentTypes.MenuFragmentType.NonMenuFragment;
                ChangePasswordFragment changePasswordFragment = new ChangePasswordFragment(ShowAccountsScreen, changePasswordResponse);
                ShowFragment(changePasswordFragment);
                // Clearing the flag keeps the next pass from showing this screen again; the return
                // also skips the expiration and prompt dialogs on this pass.
                changePasswordResponse.NeedChangePassword = false;
                return;
            }
            else if (redirectProject != null)
            {

                currentFragmentType = MenuFragmentTypes.MenuFragmentType.NonMenuFragment;
                ProjectFragment projectFragment = new ProjectFragment();
                projectFragment.currentProject = redirectProject;
                ShowFragment(projectFragment);
                redirectProject = null;

            }
            else if (mustChangeUsernameNonCIF)
            {
                currentFragmentType = MenuFragmentTypes.MenuFragmentType.NonMenuFragment;
                ChangeUserIDFragment changeUserIDFragment = new ChangeUserIDFragment(ShowAccountsScreen);
                changeUserIDFragment.isDuringLogin = true;
                ShowFragment(changeUserIDFragment);
                mustChangeUsernameNonCIF = false;
            }
            else
            {
                // DisplayNewsfeed is a stored string read with bool.Parse, so anything other than
                // "true" or "false" in any case throws. When true, the newsfeed replaces the
                // account list on every pass through this branch and the dialogs below are
                // skipped.
                if (bool.Parse(Settings.Instance.DisplayNewsfeed))
                {
                    currentFragmentType = MenuFragmentTypes.MenuFragmentType.NonMenuFragment;
                    newsfeedFragment = new NewsfeedFragment();
                    ShowFragment(newsfeedFragment);
                    return;
                }
                else if (!TransactionManager.AllowView)
                {
                    // Without view permission the user lands on Shortcuts instead of the account
                    // list; that navigation does not come back here, because only the Accounts
                    // case calls this method.
                    ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.Shortcuts);
                }
                else if (Settings.Instance.StartScreen == "Shortcuts Screen" && isFirstTime)
                {
                    // isFirstTime is cleared so later returns to Accounts are not redirected
                    // again.
                    isFirstTime = false;
                    ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.Shortcuts);
                }
            }

            // The warning covers 0 up to but not including 10 days. Math.Round with zero digits
            // rounds halves to even, so 3.6 reads "4 days" and 2.5 reads "2 days".
            if (changePasswordResponse != null && changePasswordResponse.DaysToPasswordExpiration < 10 && changePasswordResponse.DaysToPasswordExpiration >= 0 && !alreadyShownExpirationDialog)
            {
                alertDialog = new AlertDialog.Builder(this)
                .SetTitle("Password Expiration")
                .SetMessage("Your password will expire in " + Math.Round(changePasswordResponse.DaysToPasswordExpiration, 0) + " days.")
                .SetPositiveButton("Reset Now", (a, c) =>
                {
                    // Reset Now opens the password form with a cancel option; its completion still
                    // returns to the account list through ShowAccountsScreen.
                    currentFragmentType = MenuFragmentTypes.MenuFragmentType.NonMenuFragment;

                    ChangePasswordFragment changePasswordFragment = new ChangePasswordFragment(ShowAccountsScreen, changePasswordResponse, showCancel: true);
                    ShowFragment(changePasswordFragment);
                })
                .SetNegativeButton("Later", (a, c) =>
                {

                })
                .Show();
                alreadyShownExpirationDialog = true;
            }

            // Shown only when LoginMethod is stored as "0". These prompt flags are persisted
            // strings set to "true" right after showing, so the prompt is not repeated while the
            // flag stays "true", whichever button is pressed.
            if (Settings.Instance.HasShownAlternativeLoginNagScreen == "false" && Settings.Instance.LoginMethod == "0")
            {
                alertDialog = new AlertDialog.Builder(this)
                .SetTitle("Your Login Options")
                .SetMessage("Get faster access to your accounts by setting up a biometric or PIN login!")
                .SetNegativeButton("Dismiss", (a, c) =>
                {
                })
                .SetPositiveButton("Go to Settings", (a, c) =>
                {
                    ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.Settings);
                })
                .Show();
                Settings.Instance.HasShownAlternativeLoginNagScreen = "true";
            }

            // The push prompt needs FirebasePushEnabled to parse as true and the server to have
            // reported no token for this device in AfterCreate.
            if (Settings.Instance.HasShownPushNotificationNagScreen == "false" && bool.Parse(Settings.Instance.FirebasePushEnabled) && !hasFirebaseToken)
            {
                alertDialog = new AlertDialog.Builder(this)
                .SetTitle("Push Notifications")
                .SetMessage("Would you like to enable push notifications?")
                .SetNegativeButton("No", (a, c) =>
                {
                })
                .SetPositiveButton("Yes", (a, c) =>
                {
                    // With no stored token one is requested from Firebase Messaging; the result
                    // arrives asynchronously in OnComplete, which stores and registers it.
                    if (string.IsNullOrWhiteSpace(Settings.Instance.FirebaseToken))
                    {
                        FirebaseMessaging.Instance.GetToken().AddOnCompleteListener(this);
                    }
                    else
                    {
                        var success = TransactionManager.RegisterForPushNotifications(
                        Settings.Instance.FirebaseToken,
                        Build.Model,
                        Build.VERSION.Release,
                        Settings.Instance.DeviceID);
                        if (success)
                        {
                            // The runtime POST_NOTIFICATIONS request exists only from API 33; it
                            // uses request code 8, which OnRequestPermissionsResult passes to MAUI
                            // but has no case for.
                            if (Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu)
                            {
                                //request user permission for notifications on API 33 or higher
                                RequestPermissions(new[] { Android.Manifest.Permission.PostNotifications }, 8);
                            }
                        }
                    }

                })
                .Show();

                Settings.Instance.HasShownPushNotificationNagScreen = "true";
            }

        }

        public void OnComplete(Android.Gms.Tasks.Task task)
        {


            // Stores the token from a successful Firebase task and registers it with the device
            // model, OS release and device ID; failed or empty results are ignored.
            if (task.IsSuccessful && task.Result != null)
            {
                var firebaseToken = (task.Result).ToString();
                Settings.Instance.FirebaseToken = firebaseToken;
                TransactionManager.RegisterForPushNotifications(Settings.Instance.FirebaseToken,
                Build.Model,
                Build.VERSION.Release,
                Settings.Instance.DeviceID);

            }
        }
        public async void ShowMenu()
        {
            // Adds the menu only when no fragment tagged "menu" exists, so repeated taps do not
            // stack copies; the 200 ms wait keeps doingStuff set after the commit, making
            // overlapping show or hide calls return early.
            if (!doingStuff)
            {
                doingStuff = true;
                if (SupportFragmentManager.FindFragmentByTag("menu") == null)
                {

                    FragmentTransaction transaction = SupportFragmentManager.BeginTransaction();
                    transaction.SetCustomAnimations(Resource.Animation.slide_in_left, Resource.Animation.slide_out_left);
                    transaction.Add(Resource.Id.rl_Main, menuFragment, "menu");
                    transaction.Commit();

                    await Task.Delay(200);

                }
                doingStuff = false;
            }
        }

        public async void HideMenu()
        {
            if (!doingStuff)
            {
                // Uses the same slide animations as ShowMenu; doingStuff is raised only inside the
                // null check, so with no menu fragment the call leaves it untouched.
                if (menuFragment != null)
                {
                    doingStuff = true;
                    FragmentTransaction transaction = SupportFragmentManager.BeginTransaction();
                    transaction.SetCustomAnimations(Resource.Animation.slide_in_left, Resource.Animation.slide_out_left);
                    transaction.Remove(menuFragment);
                    transaction.Commit();
                    await Task.Delay(200);

                    doingStuff = false;
                }
            }
        }

        public void ShowTwoStepVerificationSetupAlert()
        {
            // Navigates to Shortcuts first so the blocked page is not left showing under the
            // dialog. Setup Now goes to Settings, which maps to Unknown and so needs no challenge,
            // then calls ShowTwoStepVerification on the settingsFragment that navigation created.
            ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.Shortcuts);
            alertDialog = new AlertDialog.Builder(this)
                .SetTitle("Two-Step Verification Required")
                .SetMessage("For security reasons, multifactor authentication is required to access this page." + System.Environment.NewLine + "Please setup Two-Step Verification for your account.")
                .SetPositiveButton("Setup Now", (a, c) =>
                {
                    ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.Settings);
                    settingsFragment.ShowTwoStepVerification();
                })
                .SetNegativeButton("No, Thanks", (a, c) =>
                {

                })
                .Show();
        }

        public void ShowTwoStepVerificationNoPermissionAlert()
        {
	        // Same redirect to Shortcuts as the setup alert, but the only button just closes the
	        // dialog.
	        ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.Shortcuts);
	        alertDialog = new AlertDialog.Builder(this)
		        .SetTitle("Two-Step Verification Required")
		        .SetMessage("For security reasons, multifactor authentication is required to access this page." + System.Environment.NewLine + "Contact your bank representative for more information about setting up Two-Step Verification for your account.")
		        .SetNegativeButton("Ok", (a, c) =>
		        {

		        })
		        .Show();
        }

        // Adds Back Button
        public void AddGoBackFromOffersAndAgreements()
        {
            // NonMenuFragment lets the later Settings selection rebuild the settings screen
            // instead of only closing the menu, and the pushed handler makes back return there.
            currentFragmentType = MenuFragmentTypes.MenuFragmentType.NonMenuFragment;
            BackActions.Add(() => ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.Settings));
        }

        #endregion
        public override void OnBackPressed()
        {

            // The last handler runs but stays in the list; handlers that close overlays remove
            // themselves, and the rest are cleared when ShowMenuFragment resets BackActions. With
            // no handlers, back asks to log out: Yes logs off, opens LogoutActivity and finishes
            // this activity.
            if (BackActions.Count > 0)
            {
                BackActions[BackActions.Count - 1].Invoke();
            }
            else
            {
                alertDialog = new AlertDialog.Builder(this)
                        .SetMessage("Are you sure you want to logout?")
                        .SetPositiveButton("Yes", (a, c) =>
                        {
                            TransactionManager.Logoff();
                            StartActivity(typeof(LogoutActivity));
                            Finish();
                        })
                        .SetNegativeButton("No", (a, c) =>
                        {

                        })
                        .Show();
            }
        }

        public override void OnLowMemory()
        {
            // Adds a forced garbage collection after the base handling, like the one
            // ShowMenuFragment runs after dropping fragments.
            base.OnLowMemory();

            GC.Collect();
        }


        public void ShowProgressDialog(string text = "Processing...")
        {
            // A dialog is created only when none is showing, so overlapping calls share one dialog
            // and the text of a later call is ignored while the first is up.
            if (progressDialog == null || !progressDialog.IsShowing)
            {
                progressDialog = ProgressDialog.Show(this, null, text);
            }
        }

        public void HideProgressDialog()
        {
            // Dismisses and forgets the dialog; with nothing shown the call does nothing.
            if (progressDialog != null)
            {
                progressDialog.Dismiss();
                progressDialog = null;
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Results go to MAUI first, then codes 1 to 7 are routed to the fragment that made the
            // request. Each target field must still hold that fragment; ShowMenuFragment nulls all
            // of them except accountListFragment when the user switches sections.
            Microsoft.Maui.ApplicationModel.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
			switch (requestCode)
			{
			    // Check the permission and act accordingly if it's not granted...
			    case 1:
			        // If request is cancelled, the result arrays are empty.
			        if (grantResults.Length > 0 && grantResults[0] == Android.Content.PM.Permission.Granted)
			        {
			            // Codes 1 and 2 both resume the deposit photo flow, differing only in the
			            // flag passed to TakePixClick.
			            depositsFragment.TakePixClick(true);
			        }
			        else
			        {
			            Toast.MakeText(this, "Camera Permission Denied", ToastLength.Long).Show();
			        }
			        break;
			    // Check the permission and act accordingly if it's not granted...
			    case 2:
			        // If request is cancelled, the result arrays are empty.
			        if (grantResults.Length > 0 && grantResults[0] == Android.Content.PM.Permission.Granted)
			        {
			            depositsFragment.TakePixClick(false);
			        }
			        else
			        {
			            Toast.MakeText(this, "Camera Permission Denied", ToastLength.Long).Show();
			        }
			        break;
			    // Check the permission and act accordingly if it's not granted...
			    case 3:
			        // If request is cancelled, the result arrays are empty.
			        if (grantResults.Length > 0 && grantResults[0] == Android.Content.PM.Permission.Granted)
			        {
			            // Codes 3 and 4 both lead to TakePhoto on success; only code 3 also
			            // cancels the pending file chooser on denial.
			            alliedBillPayFragment.TakePhoto();
			        }
			        else
			        {
			            alliedBillPayFragment.CancelFileChooser();
			            Toast.MakeText(this, "Camera Permission Denied", ToastLength.Long).Show();
			        }
			        break;
				case 4:
					// If request is cancelled, the result arrays are empty.
					if (grantResults.Length > 0 && grantResults[0] == Android.Content.PM.Permission.Granted)
					{
						alliedBillPayFragment.TakePhoto();
					}
					else
					{
						Toast.MakeText(this, "Write External Permission Denied", ToastLength.Long).Show();
					}
					break;
				case 5:
					// If request is cancelled, the result arrays are empty.
					if (grantResults.Length > 0 && grantResults[0] == Android.Content.PM.Permission.Granted)
					{
						accountListFragment.PermissionsCheckDownloadPdf();
					}
					else
					{
						Toast.MakeText(this, "Write External Permission Denied", ToastLength.Long).Show();
					}
					break;
				case 6:
					// If request is cancelled, the result arrays are empty.
					if (grantResults.Length > 0 && grantResults[0] == Android.Content.PM.Permission.Granted)
					{
						documentsFragment.PermissionsCheckDownloadPdf();
					}
					else
					{
						Toast.MakeText(this, "Write External Permission Denied", ToastLength.Long).Show();
					}
					break;
				case 7:
					// If request is cancelled, the result arrays are empty.
					if (grantResults.Length > 0 && grantResults[0] == Android.Content.PM.Permission.Granted)
					{
						messagesListFragment.PermissionsCheckDownloadAttachment();
					}
					else
					{
						Toast.MakeText(this, "Write External Permission Denied", ToastLength.Long).Show();
					}
					break;
			}
          }


        #region Timeout Stuff




        // Starts when the timeout timer should be visible
        public void ShowTimeout()
        {
            // Ticks are 100 ns units, so a difference of zero or less means the session expiry has
            // passed. Only then does the countdown start: the wake lock is acquired, a Timer is
            // built with 30000, 1000 and this activity, and the dialog opens at 30 to match,
            // posted to the UI thread. Otherwise only the service timer is reset.
            long TimeLeft = TransactionManager.Expiration.Ticks - DateTime.Now.Ticks;

            if (TimeLeft <= 0)
            {
                wakeLock.Acquire();
                timer = new Timer(30000, 1000, this);

                timer.Start();
                RunOnUiThread(() => CreateTimeoutDialog(30));
            }
            else
            {
                if (Service != null)
                    Service.ResetTimer();
            }
        }

        // Timer stuff
        // Method to create timeout dialog
        private void CreateTimeoutDialog(long timeLeft)
        {
            // Not cancelable, so back and outside taps cannot close it; only Continue or Log Out
            // ends it. Its message is set through UpdateTimerText, which writes it only while
            // IsVisible is true.
            timeoutDialog = new FixedDialog(this);
            timeoutDialog.SetCancelable(false);
            timeoutDialog.SetTitle("Session Expiring");
            UpdateTimerText(timeLeft);
            timeoutDialog.SetButton("Continue", (a, c) =>
            {
                OnContinue();
            });
            timeoutDialog.SetButton2("Log Out", (a, c) =>
            {
                OnTimeout();
            });
            timeoutDialog.Show();
        }

        // Updates the timer text on the timeout dialog
        public void UpdateTimerText(long seconds)
        {
            // Builds the message on the calling thread and posts only the write to the UI thread,
            // so it can be called from any thread; 1 gives "Logging out in 1 second." and 30 gives
            // "Logging out in 30 seconds." The write is skipped when the dialog is null or the
            // activity is paused.
            var pre = seconds == 1 ? " second." : " seconds.";
            var text =
                "Logging out in " + seconds.ToString() + pre + "\n\nPlease click \"Continue\" or you will be logged out.";
            RunOnUiThread(() =>
            {
                if (timeoutDialog != null && IsVisible)
                    timeoutDialog.SetMessage(text);
            });
        }

        // When "Continue" is clicked on the timeout dialog
        private void OnContinue()
        {
            // Releases the wake lock and cancels the countdown; nulling timer makes OnResume bind
            // the timer service again instead of rebuilding a dialog. The session expiry is then
            // pushed out before the dialog is hidden.
            ReleaseWakeLock();
            if (timer != null)
            {
                timer.Cancel();
            }
            timer = null;

            RestartTimeoutTimer();
            if (timeoutDialog != null)
            {
                timeoutDialog.Hide();
            }
        }

        // Resets the timeout timer
        protected void RestartTimeoutTimer()
        {
            // Extends the session expiry before restarting the service timer, so a later
            // ShowTimeout check measures against the new expiry.
            TransactionManager.ResetExpiration();
            if (Service != null)
                Service.ResetTimer();
        }

        // When timeout timer ends (fires "OnFinish") or "Logout" button is clicked on the timeout dialog
        public void OnTimeout()
        {
            // Logoff runs on the thread pool so the UI thread is not blocked by it. LogoutActivity
            // starts only when this activity is visible; the activity finishes either way, and the
            // dialog is hidden last.
            ReleaseWakeLock();

            ThreadPool.QueueUserWorkItem(state => { TransactionManager.Logoff(); });
            if (IsVisible)
            {
                StartActivity(typeof(LogoutActivity));
            }
            Finish();
            timeoutDialog.Hide();
        }

        private void ReleaseWakeLock()
        {
            // Does nothing when the lock is not held, so every exit path can call it.
            if (wakeLock != null && wakeLock.IsHeld)
                wakeLock.Release();
        }

        #endregion

        #region Lifecycle Stuff


        // Starts when it's time to start the timer
        public void StartTimeoutTimer()
        {
            // Binds TimerService only for a logged-in session, through the application context
            // with AutoCreate so the service is created if needed. Each call makes a new
            // connection object and replaces the previous reference.
            if (TransactionManager.LoggedIn)
            {
                timeoutConnection = new FragmentTimerConnection(this);
                Intent intent = new Intent(Application, typeof(TimerService));
                ApplicationContext.BindService(intent, timeoutConnection, Bind.AutoCreate);
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            IsVisible = true;
            // With no countdown running the service is bound; with one running, OnPause has
            // dismissed its dialog, so a new one is built from the timer's tMinus value.
            if (timer == null)
                StartTimeoutTimer();
            else
                CreateTimeoutDialog(timer.tMinus);
        }

        public override void OnWindowFocusChanged(bool hasFocus)
        {
            base.OnWindowFocusChanged(hasFocus);
            // Gaining focus shows the main content. Losing focus swaps it for rl_Secure unless one
            // of this activity's own alert, timeout or progress dialogs is showing, so the screens
            // stay visible behind those dialogs but not behind other windows.
            if (hasFocus)
            {
                rl_Main.Visibility = ViewStates.Visible;
                rl_Secure.Visibility = ViewStates.Gone;
            }
            else if (!((alertDialog != null && alertDialog.IsShowing) || (timeoutDialog != null && timeoutDialog.IsShowing) || (progressDialog != null && progressDialog.IsShowing)))
            {
                rl_Main.Visibility = ViewStates.Gone;
                rl_Secure.Visibility = ViewStates.Visible;
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Clearing IsVisible stops timer text updates and the LogoutActivity launch; the
            // dialog is dismissed here and rebuilt in OnResume from the still-running timer.
            IsVisible = false;
            if (timeoutDialog != null)
            {
                if (timeoutDialog.IsShowing)
                    timeoutDialog.Dismiss();
            }
        }

        protected override void OnDestroy()
        {
            // Unbinds only when Bound says a binding exists and then resets the flag; the
            // connection's Clean runs whenever one was created.
            if (Bound)
            {
                ApplicationContext.UnbindService(timeoutConnection);
                Bound = false;
            }
            if (timeoutConnection != null)
                timeoutConnection.Clean();
            // Releases the wake lock and stops the countdown in case the activity is destroyed while
            // it is still running (its end would log off a later session).
            ReleaseWakeLock();
            timer?.Stop();
            base.OnDestroy();
        }

        #endregion
    }
}
