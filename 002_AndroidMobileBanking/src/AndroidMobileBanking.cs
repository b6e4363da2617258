/*
 * Shared Android helpers for the banking app: color parsing, base64 image decoding, host
 * allow-list matching, menu icon selection, password visibility toggling and adding a logo to a
 * layout. It also holds permission checks that read session flags from TransactionManager, a
 * dark-mode palette, views that keep touches from their scrolling parents, an orientation-locking
 * dialog, the launcher activity and a start-screen list adapter. Most helpers read the Settings
 * singleton, so the launcher activity's startup must have filled it before later screens call
 * them. Colors.IsDarkMode follows the system night mode only once Colors.loggedInActivity is set,
 * and both GetIconResource and the adapter consult it.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;
using Android.Webkit;
using DataAccess;
using DataAccess.Logging;
using Android.OS;
using AndroidX.Core.Content;
using Android.Runtime;

namespace AndroidMobileBanking
{
	/// <summary>
	/// Stateless helpers; each member works from its arguments or the Settings singleton, so calls
	/// can be made in any order once Settings is loaded.
	/// </summary>
	public static class AndroidMobileBanking
	{
		/// <summary>
		/// Accepts hex with or without the leading '#'; for example "e9eaf3" becomes "#e9eaf3". Any
		/// parse failure, including a null argument (StartsWith throws inside the try), yields red
		/// instead of throwing.
		/// </summary>
		public static Color ParseColor(string color)
		{
			try
			{
				if (!color.StartsWith("#"))
					color = '#' + color;
				// Goes through the packed ARGB int to build the returned Color.
				var intColor = (int)Color.ParseColor(color);
				return new Color(intColor);
			}
			catch (Exception ex)
			{
				return Color.Red;
			}
		}

		/// <summary>
		/// Returns null for empty input, for text that isn't valid base64, and when BitmapFactory
		/// cannot decode the bytes into an image, so callers must handle null.
		/// </summary>
		public static Bitmap StringToBitmap(string imageString)
		{
			if (string.IsNullOrEmpty(imageString))
				return null;

			try
			{
				byte[] imageAsBytes = System.Convert.FromBase64String(imageString);
				return BitmapFactory.DecodeByteArray(imageAsBytes, 0, imageAsBytes.Length);
			}
			catch (Exception ex)
			{
				return null;
			}
		}

		/// <summary>
		/// The FriendlyDomains setting holds one entry per line, split on the platform newline.
		/// Blank lines are skipped and each entry is trimmed before matching. Returns true at the
		/// first match and false when no entry matches.
		/// </summary>
		public static bool IsFriendlyDomain(string url)
		{
			var friendlyDomains = new List<string>(Settings.Instance.FriendlyDomains
				.Split(new string[] { System.Environment.NewLine }, System.StringSplitOptions.None));

			foreach (string domain in friendlyDomains)
			{
				if (!string.IsNullOrWhiteSpace(domain) && IsHostMatch(url, domain.Trim()))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// An entry may be a bare host or a full absolute URL, in which case only its host is used.
		/// Matching ignores case and accepts the host itself or any subdomain: with entry
		/// "example.com", hosts "example.com" and "a.example.com" match but "badexample.com" does
		/// not, because the suffix check includes the leading dot. Empty or relative URLs never
		/// match.
		/// </summary>
		private static bool IsHostMatch(string url, string domain)
		{
			Uri uri;
			if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out uri))
				return false;
			Uri domainUri;
			string d = Uri.TryCreate(domain, UriKind.Absolute, out domainUri) && !string.IsNullOrEmpty(domainUri.Host) ? domainUri.Host : domain;
			string host = uri.Host;
			return host.Equals(d, StringComparison.OrdinalIgnoreCase) || host.EndsWith("." + d, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Maps a menu icon number "1" to "20" to a drawable id; any other string goes to the
		/// default branch, which returns the same pair as "20". lightVersion is true only when
		/// MenuIconsLight parses as false and dark mode is off, and the first id of each pair is
		/// returned in that case. bool.Parse throws if the setting is not a boolean string.
		/// </summary>
		public static int GetIconResource(string iconNumber)
		{
			bool lightVersion = false;
			if (!bool.Parse(Settings.Instance.MenuIconsLight) && !Colors.IsDarkMode)
			{
				lightVersion = true;
			}

			switch (iconNumber)
			{
				case "1":
					return lightVersion ? Resource.Drawable.accounts : Resource.Drawable.lightAccounts;
				case "2":
					return lightVersion ? Resource.Drawable.transfers : Resource.Drawable.lightTransfers;
				case "3":
					return lightVersion ? Resource.Drawable.deposits : Resource.Drawable.lightDeposits;
				case "4":
					return lightVersion ? Resource.Drawable.bill_pay : Resource.Drawable.lightBillpay;
				case "5":
					return lightVersion ? Resource.Drawable.card_control_no_ring : Resource.Drawable.lightCardControlNoRing;
				case "6":
					return lightVersion ? Resource.Drawable.see_documents : Resource.Drawable.lightSeeDocuments;
				case "7":
					return lightVersion ? Resource.Drawable.money_desktop : Resource.Drawable.lightMoneyDesktop;
				case "8":
					return lightVersion ? Resource.Drawable.p2p : Resource.Drawable.lightP2p;
				case "9":
					return lightVersion ? Resource.Drawable.messages_fixed : Resource.Drawable.lightMessagesFixed;
				case "10":
					return lightVersion ? Resource.Drawable.e_alert : Resource.Drawable.lightEAlerts;
				case "11":
					return lightVersion ? Resource.Drawable.authorize : Resource.Drawable.lightAuthorize;
				case "12":
					return lightVersion ? Resource.Drawable.user_administration : Resource.Drawable.lightUserAdministraton;
				case "13":
					return lightVersion ? Resource.Drawable.settings : Resource.Drawable.lightSettings;
				case "14":
					return lightVersion ? Resource.Drawable.about_us : Resource.Drawable.lightAboutUs;
				case "15":
					return lightVersion ? 2131231003 : 2131231004;
				case "16":
					return lightVersion ? 2131231007 : 2131231008;
				case "17":
					return lightVersion ? 2131231025 : 2131231026;
				case "18":
					return lightVersion ? 2131231053 : 2131231054;
				case "19":
					return lightVersion ? 2131231067 : 2131231068;
				case "20":
					return lightVersion ? 2131231140 : 2131231141;
				default:
					return lightVersion ? 2131231140 : 2131231141;
			}

		}

		/// <summary>
		/// Returns true only when the IsTablet string resource reads exactly "true" and the
		/// IsTablet boolean resource is also true; any other string returns false without reading
		/// the boolean.
		/// </summary>
		public static bool IsTablet(Context context)
		{
			if (context.Resources.GetString(Resource.String.IsTablet) == "true")
			{
				return context.Resources.GetBoolean(Resource.Boolean.IsTablet);
			}
			else
				return false;
		}

		/// <summary>
		/// Toggles the field between visible and masked text and swaps the eye icon to match. When
		/// InputType equals the raw value tested here, the field becomes plain text and a filled
		/// icon is shown. Every other input type, plain text included, is switched to password
		/// masking with an empty icon. lightDarkSetting picks the icon set with the "2" suffix.
		/// </summary>
		public static void HideShowPassword(EditText editText, ImageView imageView, bool lightDarkSetting)
		{
			if ((int)editText.InputType == 129)
			{
				editText.InputType = InputTypes.ClassText;
				if (lightDarkSetting)
				{
					imageView.SetImageResource(Resource.Drawable.visibility_icon_filled2);
				}
				else
				{
					imageView.SetImageResource(Resource.Drawable.visibility_icon_filled);
				}
			}
			else
			{
				editText.InputType = InputTypes.ClassText | InputTypes.TextVariationPassword;
				if (lightDarkSetting)
				{
					imageView.SetImageResource(Resource.Drawable.visibility_icon_empty2);
				}
				else
				{
					imageView.SetImageResource(Resource.Drawable.visibility_icon_empty);
				}
			}
		}

		public static void AddFDICImage(Activity activity, RelativeLayout rl, View aboveView, bool whiteLogo)
		{
			// Matching "top" ignores case; any other location value places the logo at the bottom.
			bool displayAtTop = Settings.Instance.FDICImageLocation.ToLower() == "top";
			DisplayMetrics displayMetrics = new DisplayMetrics();
			activity.WindowManager.DefaultDisplay.GetMetrics(displayMetrics);
			float density = displayMetrics.Density;
			// Nothing is added unless the display setting parses as true.
			if (!bool.Parse(Settings.Instance.DisplayFDICImage))
			{
				return;
			}

			ImageView logo = new ImageView(activity);
			logo.SetScaleType(ImageView.ScaleType.FitXy);
			logo.SetAdjustViewBounds(true);
			if (whiteLogo)
			{
				logo.SetImageDrawable(ContextCompat.GetDrawable(activity, Resource.Drawable.member_fdic_whitebox));
			}
			else
			{
				logo.SetImageDrawable(ContextCompat.GetDrawable(activity, Resource.Drawable.member_fdic_300));
			}

			// Width is 400 density-independent pixels scaled by the display density: at density
			// 2.0 the view is 800 px wide. Height wraps the image, and adjusted view bounds keep
			// its proportions.
			RelativeLayout.LayoutParams lp = new RelativeLayout.LayoutParams((int)(400 * density), RelativeLayout.LayoutParams.WrapContent);
			lp.AddRule(LayoutRules.CenterHorizontal);
			if (displayAtTop)
			{
				lp.AddRule(LayoutRules.AlignParentTop);
			}
			else
			{
				// Without aboveView the logo sits at the parent's bottom edge; with one it sits
				// directly above that view's id.
				if (aboveView != null)
				{
					lp.AddRule(LayoutRules.Above, aboveView.Id);
				}
				else
				{
					lp.AddRule(LayoutRules.AlignParentBottom);
				}
			}

			logo.LayoutParameters = lp;
			rl.AddView(logo);
		}
	}

	/// <summary>
	/// Read-only checks over TransactionManager flags for the current session. Each call reads the
	/// live value, so results change as soon as session data changes, and
	/// TransactionManager.SessionData must be non-null for the calls that dereference it.
	/// </summary>
	public class Permissions
	{
		public static bool HasAccountPermission()
		{
			return TransactionManager.AllowView;
		}

		/// <summary>
		/// Either kind of transfer, one-time or scheduled, grants the permission.
		/// </summary>
		public static bool HasTransferPermission()
		{
			if (TransferManager.AllowOneTimeTrsfs || TransferManager.AllowScheduledTrsfs)
			{
				return true;
			}
			else
				return false;
		}

		public static bool HasDepositPermission()
		{
			return TransactionManager.AllowDeposit;
		}

		/// <summary>
		/// Either bill pay flag enables the feature.
		/// </summary>
		public static bool HasBillPayPermission()
		{
			if (TransactionManager.SessionData.BillPayEnabled || TransactionManager.SessionData.AlliedBillPayEnabled)
			{
				return true;
			}
			else
				return false;
		}

		public static bool HasUserAdministrationPermission()
		{
			return TransactionManager.SessionData.UserAdministrationEnabled;
		}

		public static bool HasAuthorizePermission()
		{
			return TransactionManager.SessionData.AuthorizeEnabled;
		}

		public static bool HasCardControlPermission()
		{
			return TransactionManager.SessionData.CardControlEnabled;
		}

		public static bool HasDocumentsPermission()
		{
			return TransactionManager.SessionData.DocumentsEnabled;
		}

		/// <summary>
		/// Needs both the feature flag and account view rights, so it is false whenever accounts
		/// can't be viewed.
		/// </summary>
		public static bool HasMoneyDeskopPermission()
		{
			if (TransactionManager.SessionData.MoneyDesktopEnabled && TransactionManager.AllowView)
			{
				return true;
			}
			else
				return false;
		}

		public static bool HasP2PPermission()
		{
			return TransactionManager.SessionData.P2PEnabled;
		}

		public static bool HasStatementsPermission()
		{
			return TransactionManager.SessionData.StatementsEnabled;
		}

		public static bool HasMessagesPermission()
		{
			return TransactionManager.SessionData.SecureMessagesEnabled;
		}

		public static bool HaseAlertsPermission()
		{
			return TransactionManager.SessionData.eAlertsEnabled;
		}

		public static bool HasOffersAndAgreementsPermission()
		{
			return TransactionManager.SessionData.OffersAndAgreementsEnabled;
		}

		public static bool HasChangeAddressPermission()
		{
			return TransactionManager.SessionData.ChangeAddressEnabled;
		}

		public static bool HasChangeMobilePhonePermission()
		{
			return TransactionManager.SessionData.ChangeMobilePhoneEnabled;
		}

		public static bool HasBillPayContactInformationPermission()
		{
			return TransactionManager.SessionData.BillPayContactInformationEnabled;
		}

		public static bool HideMobileDepositSwitch()
		{
			return TransactionManager.SessionData.HideMobileDepositSwitch;
		}
	}

	/// <summary>
	/// Container for the menu screen enum; instances hold no state.
	/// </summary>
	public class MenuFragmentTypes
	{
		public MenuFragmentTypes()
		{
		}

		/// <summary>
		/// Members take integer values in declaration order from Shortcuts = 0, so reordering
		/// changes their numbers.
		/// </summary>
		public enum MenuFragmentType
		{
			Shortcuts,
			Accounts,
			Transfers,
			Deposits,
			BillPay,
			CardControl,
			Documents,
			MoneyDesktop,
			P2p,
			Messages,
			eAlerts,
			Authorize,
			UserAdmin,
			Settings,
			AboutUs,
			NonMenuFragment
		}
	}

	/// <summary>
	/// Every touch asks the ancestors not to intercept, so inside a scrolling parent the web view
	/// keeps the gesture instead of the parent scrolling.
	/// </summary>
	public class TouchyWebView : WebView
	{
		public TouchyWebView(Context context) : base(context) { }
		public override bool OnTouchEvent(MotionEvent e)
		{
			RequestDisallowInterceptTouchEvent(true);
			return base.OnTouchEvent(e);
		}
	}

	/// <summary>
	/// Same treatment as TouchyWebView, so the list scrolls itself rather than its parent.
	/// </summary>
	public class TouchyListView : ListView
	{
		public TouchyListView(Context context) : base(context) { }
		public override bool OnTouchEvent(MotionEvent e)
		{
			RequestDisallowInterceptTouchEvent(true);
			return base.OnTouchEvent(e);
		}
	}

	/// <summary>
	/// The request is sent only on the initial down event and holds for the rest of that gesture.
	/// Doing it in the intercept step makes it fire even when a child of the picker handles the
	/// touch; Parent is null before the view is attached, hence the null-conditional call.
	/// </summary>
	public class TouchyDatePicker : DatePicker
	{
		public TouchyDatePicker(Context context) : base(context) { }
		public override bool OnInterceptTouchEvent(MotionEvent ev)
		{
			if (ev.ActionMasked == MotionEventActions.Down)
			{
				Parent?.RequestDisallowInterceptTouchEvent(true);
			}
			return base.OnInterceptTouchEvent(ev);
		}
	}

	/// <summary>
	/// Dark-mode-aware palette. Every property checks IsDarkMode on each read, so colors follow a
	/// setting change without any caching.
	/// </summary>
	public static class Colors
	{
		/// <summary>
		/// While null, the follow-system option of IsDarkMode always reads as light.
		/// </summary>
		public static LoggedInActivity loggedInActivity
		{
			get;
			set;
		}

		/// <summary>
		/// DarkModeOption "1" forces dark and "2" follows the activity's night-mode configuration.
		/// Any other value, or "2" with no loggedInActivity, means light. NightMask isolates the
		/// night bits of UiMode before the comparison.
		/// </summary>
		public static bool IsDarkMode
		{
			get
			{
				if (Settings.Instance.DarkModeOption == "1")
				{
					return true;
				}
				else if (loggedInActivity != null && Settings.Instance.DarkModeOption == "2" && (loggedInActivity.Resources.Configuration.UiMode & UiMode.NightMask) == UiMode.NightYes)
				{
					return true;
				}
				else
					return false;
			}
		}

		public static Color ScreenBackgroundColor
		{
			get
			{
				if (IsDarkMode)
				{
					return AndroidMobileBanking.ParseColor("#000000");
				}
				else
				{
					return AndroidMobileBanking.ParseColor("#e9eaf3");
				}
			}
		}

		public static Color TextOnBackgroundColor
		{
			get
			{
				if (IsDarkMode)
				{
					return AndroidMobileBanking.ParseColor("#e9eaf3");
				}
				else
				{
					return AndroidMobileBanking.ParseColor("#4c515c");
				}
			}
		}

		public static Color CellBackgroundColor
		{
			get
			{
				if (IsDarkMode)
				{
					return AndroidMobileBanking.ParseColor("#262626");
				}
				else
				{
					return Android.Graphics.Color.White;
				}
			}
		}

		public static Color ContactUsBackgroundColor
		{
			get
			{
				if (IsDarkMode)
				{
					return AndroidMobileBanking.ParseColor("#696969");
				}
				else
				{
					return Android.Graphics.Color.White;
				}
			}
		}

		public static Color AccountCellTextColor
		{
			get
			{
				if (IsDarkMode)
				{
					return AndroidMobileBanking.ParseColor("#dddddd");
				}
				else
				{
					return AndroidMobileBanking.ParseColor("#4c515c");
				}
			}
		}

		public static Color AccountCellSecondaryTextColor
		{
			get
			{
				if (IsDarkMode)
				{
					return AndroidMobileBanking.ParseColor("#999999");
				}
				else
				{
					return AndroidMobileBanking.ParseColor("#9a9a9a");
				}
			}
		}

		public static Color CurrencyTextColor
		{
			get
			{
				if (IsDarkMode)
				{
					return AndroidMobileBanking.ParseColor("#dddddd");
				}
				else
				{
					return AndroidMobileBanking.ParseColor("#2b3342");
				}
			}
		}

		/// <summary>
		/// Returns ScreenBackgroundColor, so the two always change together.
		/// </summary>
		public static Color AccountHistorySpinnerBackgroundColor
		{
			get
			{
				return ScreenBackgroundColor;
			}
		}

		public static Color DescriptionSecondaryTextColor
		{
			get
			{
				if (IsDarkMode)
				{
					return AndroidMobileBanking.ParseColor("#999999");
				}
				else
				{
					return AndroidMobileBanking.ParseColor("#7b7d80");
				}
			}
		}

		public static Color BlackWhiteTextColor
		{
			get
			{
				if (IsDarkMode)
				{
					return Android.Graphics.Color.White;
				}
				else
				{
					return Android.Graphics.Color.Black;
				}
			}
		}

		public static Color ShortcutsLogoBackgroundColor
		{
			get
			{
				if (IsDarkMode)
				{
					return AndroidMobileBanking.ParseColor("#686868");
				}
				else
				{
					return Android.Graphics.Color.White;
				}
			}
		}

		public static Color QuiqTextColor
		{
			get
			{
				if (IsDarkMode)
				{
					return Android.Graphics.Color.White;
				}
				else
				{
					return AndroidMobileBanking.ParseColor("#434b54");
				}
			}
		}

		/// <summary>
		/// Both lists give the disabled and enabled states the same color; the negated attribute id
		/// is how a ColorStateList expresses "not enabled".
		/// </summary>
		public static ColorStateList DarkModeTintList = new ColorStateList(new int[][] { new int[] { -Android.Resource.Attribute.StateEnabled }, new int[] { Android.Resource.Attribute.StateEnabled } }, new int[] { (int)Android.Graphics.Color.White, (int)Android.Graphics.Color.White });
		public static ColorStateList DarkModeGrayedOutTintList = new ColorStateList(new int[][] { new int[] { -Android.Resource.Attribute.StateEnabled }, new int[] { Android.Resource.Attribute.StateEnabled } }, new int[] { (int)Android.Graphics.Color.DarkGray, (int)Android.Graphics.Color.DarkGray });
	}

	/// <summary>
	/// Dialog that pins the calling activity's orientation while shown and releases it on dismiss.
	/// The Context passed in must be an Activity, because callingActivity casts it.
	/// </summary>
	public class FixedDialog : AlertDialog
	{
		Context context;

		private Activity callingActivity
		{
			get { return (Activity)context; }
		}

		public FixedDialog(Context con) : base(con)
		{
			context = con;
		}

		/// <summary>
		/// This constructor leaves context unset, which Show and Dismiss both read.
		/// </summary>
		public FixedDialog(IntPtr ptr, JniHandleOwnership transfer) : base(ptr, transfer)
		{
		}

		/// <summary>
		/// Locks to whichever of portrait or landscape is current, so the screen does not rotate
		/// while the dialog is open.
		/// </summary>
		public override void Show()
		{
			if (context.Resources.Configuration.Orientation == Android.Content.Res.Orientation.Portrait)
				callingActivity.RequestedOrientation = ScreenOrientation.Portrait;
			else
				callingActivity.RequestedOrientation = ScreenOrientation.Landscape;

			base.Show();
		}

		/// <summary>
		/// Restores the usual rule: phones go back to portrait and tablets to an unspecified
		/// orientation. Dismissing also resets the expiration held by TransactionManager.
		/// </summary>
		public override void Dismiss()
		{
			if (!AndroidMobileBanking.IsTablet(callingActivity))
			{
				callingActivity.RequestedOrientation = ScreenOrientation.Portrait;
			}
			else
			{
				callingActivity.RequestedOrientation = ScreenOrientation.Unspecified;
			}

			TransactionManager.ResetExpiration();
			base.Dismiss();
		}

		/// <summary>
		/// Empty override, so the back button never closes this dialog; it has to be dismissed by
		/// its buttons or by code.
		/// </summary>
		public override void OnBackPressed()
		{
		}
	}

	/// <summary>
	/// Launcher activity; NoHistory drops it from the back stack once it starts the next screen.
	/// </summary>
	[Android.App.Activity(MainLauncher = true, Theme = "@style/NewLoadingSplashTheme", NoHistory = true, ScreenOrientation = ScreenOrientation.Sensor)]
	public class LoadingSplashActivity : Activity
	{
		protected async override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			// Startup runs on a separate thread so the network calls in DoStuff don't block the UI
			// thread; OnCreate returns at once.
			System.Threading.Thread thread = new System.Threading.Thread(DoStuff);
			thread.Start();
		}

		/// <summary>
		/// Startup sequence: clear failure state, migrate old settings once, read ids from string
		/// resources, obtain or reuse the instance ID, fetch the bank URL, then compare the
		/// settings timestamp and app version to decide whether to download a new splash. A failed
		/// step appends a line to InitializeFailMessage and startup carries on. Only an exception
		/// during the instance ID and URL steps stops it and routes to DeadendActivity. It ends by
		/// starting SplashActivity on the UI thread.
		/// </summary>
		public async void DoStuff()
		{
			if (!AndroidMobileBanking.IsTablet(this))
			{
				RequestedOrientation = ScreenOrientation.Portrait;
			}
			Settings.Instance.InitializeFail = false;
			Settings.Instance.InitializeFailMessage = "";
			if (!bool.Parse(Settings.Instance.HasMigratedSettings))
			{
				Settings.Instance.MigrateSettings();
			}
			TransactionManager.ChangeLogLevel(LogLevel.DEBUG);
			// long.Parse throws if any of these resources is not numeric, and these lines sit
			// outside the try below.
			long appId = long.Parse(Resources.GetString(Resource.String.SettingsAppId));
			long versionId = long.Parse(Resources.GetString(Resource.String.SettingsVersionId));
			long bankId = long.Parse(Resources.GetString(Resource.String.SettingsBankId));
			long groupId = long.Parse(Resources.GetString(Resource.String.SettingsGroupId));

			TransactionManager.Reset();
			Settings.Instance.ConnectionFail = "false";
			try
			{
				// A stored ID is reused and handed to SettingsManager; only a missing one triggers
				// a request, and a successful result is kept in Settings.
				if (string.IsNullOrEmpty(Settings.Instance.InstanceID))
				{
					if (await SettingsManager.GetInstanceID(appId, versionId, bankId))
					{
						Settings.Instance.InstanceID = SettingsManager.InstanceID;
					}
					else
					{
						Settings.Instance.InitializeFail = true;
						Settings.Instance.InitializeFailMessage = Settings.Instance.InitializeFailMessage + System.Environment.NewLine + "Failed obtaining instance ID";
					}
				}
				else
				{
					SettingsManager.InstanceID = Settings.Instance.InstanceID;
				}
				if (await SettingsManager.GetBankURL())
				{
					Settings.Instance.SetUrlPath = SettingsManager.SetUrlPath;
				}
				else
				{
					Settings.Instance.InitializeFail = true;
					Settings.Instance.InitializeFailMessage = Settings.Instance.InitializeFailMessage + System.Environment.NewLine + "Failed obtaining bank URL";
				}
				// Runs even when GetBankURL failed, in which case the SetUrlPath already held in
				// Settings is used.
				TransactionManager.SetBankURLs(Settings.Instance.SetUrlPath);
			}
			catch (Exception ex)
			{
				Settings.Instance.ConnectionFail = "true";
				RunOnUiThread(() =>
				{
					StartActivity(typeof(DeadendActivity));
					Finish();
				});
				return;
			}
			// A failed timestamp fetch is recorded but does not skip the comparison below, which
			// then uses whatever SettingsManager.Timestamp holds.
			if (!await SettingsManager.GetSettingsTimeStamp(appId, versionId, groupId))
			{
				Settings.Instance.InitializeFail = true;
				Settings.Instance.InitializeFailMessage = Settings.Instance.InitializeFailMessage + System.Environment.NewLine + "Failed obtaining settings timestamp";
			}
			string appVersion = Resources.GetString(Resource.String.Version);
			// A new splash is fetched when the server timestamp is newer than the stored one or
			// the app version differs from the previous run. DateTime.Parse throws if the stored
			// timestamp is not a parseable date.
			if (DateTime.Parse(Settings.Instance.SettingsTimeStamp) < SettingsManager.Timestamp || Settings.Instance.PreviousVersion != appVersion)
			{
				string phoneType = "";
				DisplayMetrics metrics = new DisplayMetrics();
				WindowManager.DefaultDisplay.GetRealMetrics(metrics);
				int w = metrics.WidthPixels;
				int h = metrics.HeightPixels;
				// Width over height in real pixels: a 1080x1920 screen gives 0.5625, which is
				// matched to "0.5625".
				double ratio = (double)w / (double)h;
				List<double> list = new List<double> { 0.75, 0.6666, 0.5633, 0.5622, 0.5625, 0.4618 };
				// Keeps the candidate nearer to ratio at each step; on a tie the later list value
				// wins.
				var closest = list.Aggregate((x, y) => Math.Abs(x - ratio) < Math.Abs(y - ratio) ? x : y);
				string ratioString = closest.ToString();
				// Temporarily forcing phone type to 75
				ratioString = "0.75";
				// Turns the ratio key into the phoneType code sent with the splash request; a key
				// with no case leaves phoneType empty.
				switch (ratioString)
				{
					case "0.6666":
						phoneType = "480";
						break;
					case "0.5633":
						phoneType = "568";
						break;
					case "0.5622":
						phoneType = "667";
						break;
					case "0.5625":
						phoneType = "736";
						break;
					case "0.4618":
						phoneType = "812";
						break;
					case "0.75":
						phoneType = "75";
						break;
				}

				if (!await SettingsManager.GetSplashScreen(appId, versionId, groupId, phoneType))
				{
					Settings.Instance.InitializeFail = true;
					Settings.Instance.InitializeFailMessage = Settings.Instance.InitializeFailMessage + System.Environment.NewLine + "Failed obtaining splash";
				}
				else
				{
					Settings.Instance.Splash = SettingsManager.Splash;
				}
			}

			// Reached whether or not any step set InitializeFail; only the exception path above
			// skips it.
			this.RunOnUiThread(() =>
			{
				StartActivity(typeof(SplashActivity));
			});
		}
	}

	/// <summary>
	/// List adapter for picking the start screen: one row per screen name, with the indicator icon
	/// visible only on the row that equals the current selection.
	/// </summary>
	public class ChooseStartScreenAdapter : BaseAdapter
	{
		private List<string> startScreens
		{
			get;
			set;
		}

		private string selectedStartScreen
		{
			get;
			set;
		}

		private Activity context;

		public ChooseStartScreenAdapter(Activity context, List<string> screens, string selected) : base()
		{
			this.context = context;
			this.startScreens = screens;
			this.selectedStartScreen = selected;
		}

		/// <summary>
		/// Inflates a fresh row on every call and does not reuse convertView. In dark mode every
		/// row's icon is replaced with the dark radio drawable, and visibility alone decides which
		/// row shows it.
		/// </summary>
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var view = (RelativeLayout)context.LayoutInflater.Inflate(Resource.Layout.AccountListRowv2, parent, false);
			view.SetBackgroundColor(Colors.CellBackgroundColor);
			string givenScreen = startScreens.ElementAt(position);
			TextView account = view.FindViewById<TextView>(Resource.Id.textViewMainItem);
			account.Text = givenScreen;
			account.SetTextColor(Colors.AccountCellTextColor);
			ImageView icon = view.FindViewById<ImageView>(Resource.Id.imgViewAccess);
			if (selectedStartScreen == givenScreen)
			{
				icon.Visibility = ViewStates.Visible;
			}
			else
			{
				icon.Visibility = ViewStates.Invisible;
			}

			if (Colors.IsDarkMode)
			{
				icon.SetImageResource(Resource.Drawable.radio_off_dark);
			}

			return view;
		}

		/// <summary>
		/// Count and GetRow read the same list, so a position from the list view indexes straight
		/// into startScreens.
		/// </summary>
		public override int Count
		{
			get { return startScreens.Count(); }
		}

		public string GetRow(int position)
		{
			return startScreens.ElementAt(position);
		}

		/// <summary>
		/// Returns null for every position; GetRow is how the screen name is read.
		/// </summary>
		public override Java.Lang.Object GetItem(int position)
		{
			return null;
		}

		/// <summary>
		/// Ids are the positions themselves, so a row's id changes if the list is reordered.
		/// </summary>
		public override long GetItemId(int position)
		{
			return position;
		}
	}
}
