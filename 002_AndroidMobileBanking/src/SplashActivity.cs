/*
 * Shows the splash image while the app prepares to start, then picks the first real screen.
 * OnCreate checks DNS, loads locations, and calls GetSettings. GetSettings refetches settings when
 * the cache is older than the server timestamp or the app version changed, copies them into
 * Settings with SaveSettings, and pushes two values into TransactionManager with LoadSettings.
 * OnCreate then runs the root and DNS checks, waits for a three-second timer, and on the UI thread
 * opens DeadendActivity, an error dialog or LoginActivity. The steps pass their results to each
 * other as strings on the shared Settings.Instance.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Content.PM;
using System.Timers;
using Android.Graphics;
using System.Net;
using Android.Content;
using Android.Widget;

namespace AndroidMobileBanking
{
    /// <summary>
    /// NoHistory keeps this activity out of the back stack once it starts the next screen.
    /// </summary>
    [Activity(NoHistory = true, ScreenOrientation = ScreenOrientation.Sensor)]
    public class SplashActivity : Activity
    {
        protected override async void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Only phones are locked to portrait; tablets keep the sensor orientation set in the
            // attribute.
            if (!AndroidMobileBanking.IsTablet(this))
            {
                RequestedOrientation = ScreenOrientation.Portrait;
            }

            // Window features must be requested before SetContentView, so the title bar is removed
            // first.
            RequestWindowFeature(Android.Views.WindowFeatures.NoTitle);
            RelativeLayout mainLayout = new RelativeLayout(this)
            { Id = Android.Views.View.GenerateViewId() };

            ImageView backgroundImageView = new ImageView(this)
            { Id = Android.Views.View.GenerateViewId() };

            // The splash image is decoded from a string setting. CenterCrop scales it to cover the
            // whole screen and crops the overflow.
            Bitmap image = AndroidMobileBanking.StringToBitmap(Settings.Instance.Splash);

            Android.Graphics.Drawables.BitmapDrawable bitmapDrawable = new Android.Graphics.Drawables.BitmapDrawable(Resources, image);
            backgroundImageView.SetScaleType(ImageView.ScaleType.CenterCrop);
            backgroundImageView.SetImageDrawable(bitmapDrawable);

            RelativeLayout.LayoutParams layoutParams = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.MatchParent);
            backgroundImageView.LayoutParameters = layoutParams;
            mainLayout.AddView(backgroundImageView);
            SetContentView(mainLayout);

            bool timerDone = false;

            // The timer starts before the network work, so the three seconds overlap with it.
            // Elapsed runs on a thread-pool thread and only sets the captured flag. AutoReset
            // keeps it firing until the timer is disabled below.
            System.Timers.Timer timer = new System.Timers.Timer();
            timer.Elapsed += (a, c) =>
            {
                timerDone = true;
            };
            timer.Interval = 3000;
            timer.Enabled = true;

            // The ids come from string resources, and long.Parse throws if one of them is not a
            // whole number.
            var appId = long.Parse(Resources.GetString(Resource.String.applicationId));
            var versionId = long.Parse(Resources.GetString(Resource.String.applicationVersionId));
            var bankId = long.Parse(Resources.GetString(Resource.String.bankNumber));
            var groupId = long.Parse(Resources.GetString(Resource.String.groupNumber));

			// The first DNS check uses the settings cached by an earlier run. A failure opens
			// DeadendActivity at once, before any settings fetch.
			if (Settings.Instance.DNSCheck == "on")
			{
				DNSFailCheck();
				if (Settings.Instance.DNSCheckResult == "fail")
				{
					StartActivity(typeof(DeadendActivity));
					return;
				}
			}
			else
			{
				Settings.Instance.DNSCheckResult = "pass";
			}

			await DataAccess.SettingsManager.GetLocations();

            await GetSettings(appId, versionId, groupId, this);

            // The root check runs unless the setting is exactly off, but a failed result blocks
            // the app only when the setting is exactly on.
            if (Settings.Instance.JailbreakCheck != "off")
            {
                bool jailbroken = isRooted();
                if (jailbroken)
                {
                    Settings.Instance.JailbreakCheckResult = "fail";
                }
                else
                {
                    Settings.Instance.JailbreakCheckResult = "pass";
                }
            }
            else
            {
                Settings.Instance.JailbreakCheckResult = "pass";
            }

            // The DNS check runs again because GetSettings may have stored a new DNSCheck value
            // from the server.
            if (Settings.Instance.DNSCheck == "on")
            {
                DNSFailCheck();
            }
            else
            {
                Settings.Instance.DNSCheckResult = "pass";
            }

            // The loop spins until the first Elapsed sets timerDone. The next screen therefore
            // opens no earlier than three seconds after the timer started.
            while (!timerDone)
            {
            }

            timer.Enabled = false;
            RunOnUiThread(() =>
            {
                // && binds tighter than ||, so a root failure blocks only when the check is on,
                // while a DNS failure blocks in every case. Example: check off, root fail and DNS
                // pass goes on to the next branch.
                if (Settings.Instance.JailbreakCheck == "on" && Settings.Instance.JailbreakCheckResult == "fail"
                            || Settings.Instance.DNSCheckResult == "fail")
                {
                    StartActivity(typeof(DeadendActivity));
                }
                else
                {
                    // GetSettings sets InitializeFail when a needed fetch failed. The dialog's Ok
                    // button calls OnBackPressed instead of opening the login screen.
                    if (Settings.Instance.InitializeFail)
                    {
                        new AlertDialog.Builder(this)
                            .SetTitle("Unable To Connect")
                            .SetMessage(Settings.Instance.InitializeFailMessage + System.Environment.NewLine + "Check your connection and try again.")
                            .SetPositiveButton("Ok", (a, c) =>
                            {
								OnBackPressed();
                            }).Show();
                    }
                    else
                    {
                        StartActivity(typeof(LoginActivity));
                    }
                }
            });
        }

        /// <summary>
        /// The method always returns true; the real outcome is left in
        /// Settings.Instance.InitializeFail. DateTime.Parse throws if the cached timestamp text is
        /// not a date.
        /// </summary>
        public async static Task<bool> GetSettings(long appId, long versionId, long groupId, Activity activity)
        {
            String appVersion = activity.Resources.GetString(Resource.String.version);
            DateTime cachedTimestamp = DateTime.Parse(Settings.Instance.SettingsTimeStamp);

            // A fetch is needed when the server timestamp is later than the cached one, or when
            // the version resource differs from the stored PreviousVersion. Otherwise only the
            // cached values are loaded.
            if (cachedTimestamp < DataAccess.SettingsManager.Timestamp || appVersion != Settings.Instance.PreviousVersion)
            {
                // The || makes a failure sticky. Once InitializeFail is true, short-circuiting
                // skips the fetch entirely and the flag stays true.
                Settings.Instance.InitializeFail = Settings.Instance.InitializeFail || !await DataAccess.SettingsManager.GetSettings(appId, versionId, groupId, false);

                // Saving happens only after a successful fetch, so a failed or skipped fetch
                // leaves the cache and its timestamp as they were.
                if (!Settings.Instance.InitializeFail)
                {
                    SaveSettings();
                    // PreviousVersion changes only after a successful save, so a failed fetch is
                    // tried again on the next start.
                    Settings.Instance.PreviousVersion = appVersion;
                }
                LoadSettings();
            }
            else
            {
                LoadSettings();
            }

            return true;
        }

        /// <summary>
        /// Copies each server value into Settings.Instance. Booleans pass through ToString and
        /// become True or False, which screens later read with bool.Parse. The timestamp is copied
        /// last, as text that GetSettings reads back with DateTime.Parse.
        /// </summary>
        public static void SaveSettings()
        {
            Settings.Instance.AboutUsText = DataAccess.SettingsManager.AboutUsText;
            Settings.Instance.ContactEmail = DataAccess.SettingsManager.Email;
            Settings.Instance.EodProcessingMessage = DataAccess.SettingsManager.EodProcessingMessage;
            Settings.Instance.DepositHelpText = DataAccess.SettingsManager.DepositHelpText;
            Settings.Instance.DepositSuccessText = DataAccess.SettingsManager.DepositSuccessText;
            Settings.Instance.ImgProcURI = DataAccess.SettingsManager.ImgProcURI;
            Settings.Instance.JailbreakCheck = DataAccess.SettingsManager.JailbreakCheck;
            Settings.Instance.DNSCheck = DataAccess.SettingsManager.DNSCheck;
            Settings.Instance.MobileDepositFailureThreshold = DataAccess.SettingsManager.MobileDepositFailureThreshold;
            // Set to true on every save, whatever the server returned.
            Settings.Instance.HasFetchedVersion3Settings = "true";
			Settings.Instance.HeaderTextColor = DataAccess.SettingsManager.HeaderTextColor;
			Settings.Instance.HeaderBackgroundColor = DataAccess.SettingsManager.HeaderBackgroundColor;
            Settings.Instance.BankLogoMenu = DataAccess.SettingsManager.BankLogoMenu;
            Settings.Instance.BanklogoShortcuts = DataAccess.SettingsManager.BankLogoShortcuts;
            Settings.Instance.LoginIconsLight = DataAccess.SettingsManager.LoginIconsLight.ToString();
			Settings.Instance.MenuBackgroundColor = DataAccess.SettingsManager.MenuBackgroundColor;
			Settings.Instance.MenuItemSelectedColor = DataAccess.SettingsManager.MenuSelectedItemColor;
            Settings.Instance.MenuIconsLight = DataAccess.SettingsManager.MenuIconsLight.ToString();
            Settings.Instance.HeaderIconsLight = DataAccess.SettingsManager.HeaderIconsLights.ToString();
			Settings.Instance.ATMCustomText = DataAccess.SettingsManager.ATMCustomText;
			Settings.Instance.ATMCustomPhoneNumber = DataAccess.SettingsManager.ATMCustomPhoneNumber;
			Settings.Instance.TransfersCustomText = DataAccess.SettingsManager.TransfersCustomText;
			Settings.Instance.ContactUsOption = DataAccess.SettingsManager.ContactUsOption;
			Settings.Instance.ViewDepositImageCheck = DataAccess.SettingsManager.ViewDepositImageCheck.ToString();
			Settings.Instance.DefaultHistoryCycleDDA = DataAccess.SettingsManager.DefaultHistoryCycleDDA;
			Settings.Instance.DefaultHistoryCycleSAV = DataAccess.SettingsManager.DefaultHistoryCycleSAV;
			Settings.Instance.DefaultHistoryCycleLNS = DataAccess.SettingsManager.DefaultHistoryCycleLNS;
			Settings.Instance.DefaultHistoryCycleCD = DataAccess.SettingsManager.DefaultHistoryCycleCD;
			Settings.Instance.ShowResetPassword = DataAccess.SettingsManager.ShowResetPassword.ToString();
			Settings.Instance.FacebookPageId = DataAccess.SettingsManager.FacebookPageId;
			Settings.Instance.FacebookPageUrl = DataAccess.SettingsManager.FacebookPageUrl;
			Settings.Instance.InstagramProfileName = DataAccess.SettingsManager.InstagramProfileName;
			Settings.Instance.TwitterProfileName = DataAccess.SettingsManager.TwitterProfileName;
			Settings.Instance.YouTubePageId = DataAccess.SettingsManager.YouTubePageId;
			Settings.Instance.LinkedInProfileName = DataAccess.SettingsManager.LinkedInProfileName;
			Settings.Instance.VimeoPageId = DataAccess.SettingsManager.VimeoPageId;
			Settings.Instance.VimeoPageUrl = DataAccess.SettingsManager.VimeoPageUrl;
			Settings.Instance.TimeoutMinutes = DataAccess.SettingsManager.TimeoutMinutes;
			Settings.Instance.AndroidQuiqSMS = DataAccess.SettingsManager.AndroidQuiqSMS;
			Settings.Instance.QuiqTitle = DataAccess.SettingsManager.QuiqTitle;
			Settings.Instance.QuiqSubHeader1 = DataAccess.SettingsManager.QuiqSubHeader1;
			Settings.Instance.QuiqSubHeader2 = DataAccess.SettingsManager.QuiqSubHeader2;
			Settings.Instance.QuiqContactLink = DataAccess.SettingsManager.QuiqContactLink;
			Settings.Instance.FirebasePushEnabled = DataAccess.SettingsManager.FirebasePushEnabled.ToString();
			Settings.Instance.AllowAccountUnmasking = DataAccess.SettingsManager.AllowAccountUnmasking.ToString();
			Settings.Instance.ABA = DataAccess.SettingsManager.ABA;
			Settings.Instance.CustomLink1 = DataAccess.SettingsManager.CustomLink1;
			Settings.Instance.CustomLink2 = DataAccess.SettingsManager.CustomLink2;
			Settings.Instance.CustomLink3 = DataAccess.SettingsManager.CustomLink3;
			Settings.Instance.ExternalLinkWarningText = DataAccess.SettingsManager.ExternalLinkWarningText;
			Settings.Instance.FriendlyDomains = DataAccess.SettingsManager.FriendlyDomains;
			Settings.Instance.RealTimeBalanceName = DataAccess.SettingsManager.RealTimeBalanceName;
			Settings.Instance.TransferCutoffCheckEnabled = DataAccess.SettingsManager.TransferCutoffCheckEnabled.ToString();
			Settings.Instance.TransferCutoffTime = DataAccess.SettingsManager.TransferCutoffTime;
			Settings.Instance.CurrentSupportedVersion = DataAccess.SettingsManager.CurrentSupportedVersion;
			Settings.Instance.EnforceSupportedVersion = DataAccess.SettingsManager.EnforceSupportedVersion;
			Settings.Instance.ContactUsColor = DataAccess.SettingsManager.ContactUsColor;
			Settings.Instance.BankLogoLogin = DataAccess.SettingsManager.BankLogoLogin;
			Settings.Instance.ShowMobileDepositLimitInApp = DataAccess.SettingsManager.ShowMobileDepositLimitInApp.ToString();
			Settings.Instance.EmailRegEx = DataAccess.SettingsManager.EmailRegEx;
			Settings.Instance.DisplayFDICImage = DataAccess.SettingsManager.DisplayFDICImage.ToString();
			Settings.Instance.BankName = DataAccess.SettingsManager.BankName;
			Settings.Instance.PrivacyPolicyURL = DataAccess.SettingsManager.PrivacyPolicyURL;
			Settings.Instance.FDICImageLocation = DataAccess.SettingsManager.FDICImageLocation;
			Settings.Instance.SettingsTimeStamp = DataAccess.SettingsManager.Timestamp.ToString();
        }

        /// <summary>
        /// Pushes the image processing address and the session timeout into TransactionManager. It
        /// runs on both the fetch path and the cached path.
        /// </summary>
        public static void LoadSettings()
        {
            DataAccess.TransactionManager.ImgProcURI = Settings.Instance.ImgProcURI;
            try
            {
                // Any parse failure, including null or non-numeric text, falls back to 5 minutes;
                // the text 10 gives 10.
                DataAccess.TransactionManager.TimeoutMinutes = Double.Parse(Settings.Instance.TimeoutMinutes);
            }
            catch (Exception) { DataAccess.TransactionManager.TimeoutMinutes = 5; }
        }
        /// <summary>
        /// The device counts as rooted when a file named su exists in any of the directories that
        /// findBinary checks.
        /// </summary>
        private bool isRooted()
        {
            return findBinary("su");
        }


        /// <summary>
        /// Checks each directory in order, joined with binaryName. The first hit shows an alert and
        /// stops the search; if no path exists, the result is false.
        /// </summary>
        public bool findBinary(String binaryName)
        {
            bool found = false;
            if (!found)
            {
                String[] places = { "/sbin/", "/system/bin/", "/system/xbin/",
                        "data/local/xbin/", "/data/local/bin/", "/system/sd/xbin/",
                        "/system/bin/failsafe/", "data/local/" };
                for (int i = 0; i < places.Length; i++)
                {

                    if (System.IO.File.Exists(places[i] + binaryName))
                    {
                        found = true;
						new AlertDialog.Builder(this)
						   .SetTitle("Jailbreak Detected")
						   .SetMessage("It has been determined your device may be jailbroken. You will be unable to use the app until this situation is rectified.")
						   .SetPositiveButton("Close", (a, c) =>
						   {
						   }).Show();
						break;
                    }
                }
            }

            return found;
        }

		/// <summary>
		/// Compares the server host's first resolved address with the value returned by
		/// CEpass.DecryptString. Any exception, including a failed lookup or an empty address list,
		/// records fail.
		/// </summary>
		public void DNSFailCheck()
		{
			try
			{
				// The address is lowercased, then the /extensions/devicebanking/ segment and the
				// http or https prefix are removed. For an address of that form this leaves just
				// the host for Dns.GetHostEntry.
				var url = DataAccess.SettingsManager.SetUrlPath.ToLower().Replace("/extensions/devicebanking/", "").Replace("https://", "").Replace("http://", "");
				IPHostEntry ips = System.Net.Dns.GetHostEntry(url);
				// Only the first address is compared, so a host with several addresses passes only
				// when the matching one comes first.
				String hostIP = ips.AddressList[0].ToString();
				if (hostIP != CEpass.DecryptString(DataAccess.SettingsManager.SetUrlPathIP))
				{
					Settings.Instance.DNSCheckResult = "fail";
				}
				else
				{
					Settings.Instance.DNSCheckResult = "pass";
				}
			}
			catch (Exception)
			{
				Settings.Instance.DNSCheckResult = "fail";
			}
		}
    }
}
