/*
 * Runs menu and information screens on one scripted phone against one in-process bank server, both
 * held by MenuAndInformationFixture for the whole class. The tests drive the phone through Device
 * methods such as Tap, Type, Check and Dialog, and read the returned screen text. LoginScreen and
 * LogIn bring the app to a known state from wherever the previous test stopped; fx.User tracks who
 * is logged in so a session for the same user can be reused. Some tests change the seeded bank
 * state first, then check what the app shows or what the server recorded.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using BankServer;
using Phone;
using Xunit;

namespace MobileBanking.Tests
{
    /// <summary>One bank server and one phone for quick balance, contact us, custom links, the newsfeed, about us, shortcuts and the side menu.</summary>
    public class MenuAndInformationFixture : IAsyncLifetime
    {
        public Bank Bank;
        public string Url;
        /// <summary>Who is logged in on the phone now (null when nobody).</summary>
        public string User;
        /// <summary>
        /// One phone shared by all tests, so each test's end screen is the next test's start.
        /// </summary>
        public Device Device = new Device();
        Microsoft.AspNetCore.Builder.WebApplication app;

        public async Task InitializeAsync()
        {
            Bank = TestBank.Seed();
            (app, Url) = await TestBank.Start(Bank);
            // The app is launched once at the start; later tests restart it only when they need
            // the login form.
            Device.Start(Url);
        }

        public async Task DisposeAsync()
        {
            // a fresh start ends the app's session, as the app does at launch
            Device.Start(Url);
            await app.StopAsync();
        }
    }

    public class MenuAndInformationTests : IClassFixture<MenuAndInformationFixture>
    {
        readonly MenuAndInformationFixture fx;
        readonly Device device;

        public MenuAndInformationTests(MenuAndInformationFixture fixture)
        {
            fx = fixture;
            device = fixture.Device;
        }

        /// <summary>The login form; from any other screen the app is started again (which ends its session).</summary>
        string LoginScreen()
        {
            fx.User = null;
            var s = device.Screen();
            if (s.Contains("== LogoutActivity =="))
                s = device.Tap("home");
            if (!s.Contains("== LoginActivity ==") || !s.Contains("EditText hint \"User ID\"") || s.Contains("LayoutButtonArea"))
                s = device.Start(fx.Url);
            return s;
        }

        /// <summary>Logs in (answering jsmith's question) and closes the prompts that follow; the screen after it. A session of the same user goes on.</summary>
        string LogIn(string user, string password)
        {
            // A session is reused only when the same user is logged in and the app is still on its
            // logged-in screen.
            if (fx.User == user && device.Screen().Contains("== LoggedInActivity =="))
                return device.Screen();
            LoginScreen();
            device.Type("User ID", user);
            device.Tap("Submit");
            device.Type("Password", password);
            var s = device.Tap("Submit");
            if (s.Contains("EditText hint \"Answer\""))
            {
                device.Type("Answer", s.Contains("first pet") ? "Rex" : "Springfield");
                s = device.Tap("Submit");
            }
            if (s.Contains("newsfeedAcceptButton"))
                s = device.Tap("Accept");
            fx.User = user;
            return CloseDialogs(s);
        }

        /// <summary>Answers the prompts after login from the top one down: No to push notifications, Dismiss to the login options.</summary>
        string CloseDialogs(string s)
        {
            // Only the last dialog in the screen text is read; Dismiss is pressed when it offers
            // one, otherwise No, for at most three dialogs.
            for (int i = 0; i < 3 && s.Contains("-- dialog"); i++)
                s = device.Dialog(s.Substring(s.LastIndexOf("-- dialog")).Contains("[Dismiss]") ? "Dismiss" : "No");
            return s;
        }

        static void Sees(string screen, string text) => Assert.True(screen.Contains(text), "not on screen: " + text + "\n" + screen);
        static void SeesNo(string screen, string text) => Assert.False(screen.Contains(text), "on screen: " + text + "\n" + screen);

        /// <summary>Opens the side menu from whatever top screen is showing.</summary>
        static string OpenMenu(Device device)
        {
            var s = device.Screen();
            // The logout button being visible means the menu is already open.
            if (s.Contains("btnLogout"))
                return s;
            // Takes the last tappable image button whose id matches one of the menu or back
            // patterns; if none matches, Last throws and the test fails here.
            var button = Regex.Matches(s, @"ImageButton (\S*(?:[Mm]enu|BackButton|hamburger|bottom_image_button)\S*) .*\(tap\)").Last().Groups[1].Value;
            return device.Tap(button);
        }

        public static string LogOut(Device device)
        {
            OpenMenu(device);
            device.Tap("btnLogout");
            // Logout needs a Yes on its confirmation.
            return device.Dialog("Yes");
        }

        [Fact]
        public void QuickBalanceListsTheDevicesAccountsOnceTurnedOn()
        {
            AppData.PhoneKnownTo(fx.Bank.St.FindUser("mjones"));
            LogIn("mjones", "Welcome2!");
            OpenMenu(device);
            device.Tap("btnSettings");
            // Switching off and then on makes sure the toast for turning it on appears even when
            // the setting was already on.
            device.Check("snapBalanceSwitch", false);
            var s = device.Check("snapBalanceSwitch", true);
            Sees(s, "toast: Enabling this setting will display a snap balance button on the login screen.");
            LogOut(device);
            // Logging out ended the session, so the next LogIn must log in again.
            fx.User = null;
            // The quick-balance button on the login screen lists the device's accounts without
            // logging in.
            s = device.Tap("most_popular");
            Sees(s, "quickBalance_recyclerView 2 rows");
            Sees(s, "[0] Checking 3333 | x3333 | Available: $820.75");
            Sees(s, "[1] Savings 5555 | x5555 | Available: $3,100.00");
        }

        [Fact]
        public void ContactUsBeforeLoginShowsTheServersLocationsAndSendsTheForm()
        {
            LoginScreen();
            device.Tap("globe_alt");
            var s = device.Tap("btnLocations");
            Sees(s, "\"Main Office\"");
            Sees(s, "\"Westside Branch\"");
            // The locations list leaves out ATMs; they appear only under the ATM button.
            SeesNo(s, "Oak Ave ATM");
            s = device.Tap("250 Elm St");
            // Tapping an address hands a geo URI to another app through a VIEW intent.
            Sees(s, "other app: android.intent.action.VIEW geo:39.7990,-89.7010?z=20");
            s = device.Tap("btnATM");
            Sees(s, "\"Oak Ave ATM\"");
            Sees(s, "\"Market Square ATM\"");
            s = device.Tap("btnAboutUs");
            Sees(s, "Example Community Bank serves Springfield since 1901.");

            device.Tap("btnEmail");
            device.Type("First Name", "Ann");
            device.Type("Phone Number", "5551234567");
            device.Type("Comments", "Please call me about a car loan.");
            s = device.Tap("Send Message");
            // A missing last name stops the form before anything is sent.
            Sees(s, "toast: You must enter a last name.");
            device.Type("Last Name", "Lee");
            s = device.Tap("Send Message");
            Sees(s, "-- dialog: Message Sent --");
            // The server stores each message as one string, with the phone number formatted and
            // the empty email between the angle brackets.
            Assert.Contains("Ann Lee <> (555) 123-4567: Please call me about a car loan.", fx.Bank.St.ContactMessages);
            device.Dialog("Ok");
        }

        [Fact]
        public void CustomLinksOpenFriendlyDomainsAtOnceAndOthersAfterTheWarning()
        {
            LoginScreen();
            var s = device.Tap("menuWhite");
            Sees(s, "RelativeLayout41 \"Careers\"");
            s = device.Tap("RelativeLayout36");
            // One link opens at once; the other first shows the External Link warning and opens
            // only after Yes.
            Sees(s, "other app: android.intent.action.VIEW https://www.bank.example/rates");
            device.Tap("menuWhite");
            s = device.Tap("RelativeLayout39");
            Sees(s, "-- dialog: External Link --");
            Sees(s, "You are leaving the bank's app.");
            s = device.Dialog("Yes");
            Sees(s, "other app: android.intent.action.VIEW https://www.creditscores.example.org/");
        }

        [Fact]
        public void NewsfeedShowsOnceAfterLoginAndAcceptGoesToAccounts()
        {
            // the server marks a newsfeed new: one this phone has not accepted yet
            var feed = fx.Bank.St.Users.First(u => u.UserName == "jsmith").Newsfeed;
            // The id is raised by more than one, varying with the clock, so it differs from any
            // feed this phone accepted before.
            feed.NewsfeedID = feed.NewsfeedID + 1 + Environment.TickCount % 1000;
            feed.NewsfeedHTML = "<h3>Feed " + feed.NewsfeedID + "</h3><p>Zelle is here.</p>";
            // Logged in by hand because LogIn taps Accept itself, which would skip the checks on
            // the feed.
            LoginScreen();
            device.Type("User ID", "jsmith");
            device.Tap("Submit");
            device.Type("Password", "Password1!");
            var s = device.Tap("Submit");
            if (s.Contains("EditText hint \"Answer\""))
            {
                device.Type("Answer", s.Contains("first pet") ? "Rex" : "Springfield");
                s = device.Tap("Submit");
            }
            Sees(s, "WebView newsfeedWebView url file:///android_asset/");
            Sees(s, "\"Feed " + feed.NewsfeedID + " Zelle is here.\"");
            s = CloseDialogs(device.Tap("Accept"));
            Sees(s, "TextView headerTitle \"Accounts\"");
            Sees(s, "[0] Everyday Checking | x5678");

            // LoginScreen cleared fx.User, so this LogIn starts the app again and logs in fully,
            // landing on Accounts.
            s = LogIn("jsmith", "Password1!");
            Sees(s, "TextView headerTitle \"Accounts\"");
        }

        [Fact]
        public void AboutUsShowsTheBankLogoAndFdicImage()
        {
            LogIn("mjones", "Welcome2!");
            OpenMenu(device);
            var s = device.Tap("btnAboutUs");
            // The logo served by the server is shown at its own size, 16 by 8.
            Sees(s, "ImageView iv_about_us_logo image 16x8");
            Sees(s, "ImageView image member_fdic_300");
        }

        [Fact]
        public void ShortcutsShowTheSessionsFeaturesAndOpenTheirScreens()
        {
            LogIn("mjones", "Welcome2!");
            OpenMenu(device);
            var s = device.Tap("btnShortcuts");
            // the grid is filled in order with the features the session has
            foreach (var shown in new[] { "Accounts", "Transfers", "Deposits", "Bill Pay", "Send Money", "Messages", "eAlerts", "Settings" })
                Sees(s, "_title_textView \"" + shown + "\"");
            foreach (var hidden in new[] { "Authorize", "User Admin", "Card Control", "Documents", "Money Manager" })
                SeesNo(s, "\"" + hidden + "\"");
            // A shortcut opens its screen straight away; the transfers screen is recognized by its
            // add button.
            s = device.Tap("Transfers_shortcut_light");
            Sees(s, "ImageButton addButton (tap)");
        }

        [Fact]
        public void SideMenuRowsFollowThePermissionsAndOpenTheirScreens()
        {
            LogIn("mjones", "Welcome2!");
            var s = OpenMenu(device);
            Sees(s, "labelP2p \"Send Money\"");
            foreach (var row in new[] { "CardControl", "Documents", "MoneyDesktop", "Authorize", "UserAdmin" })
                SeesNo(s, "btn" + row + " ");
            s = device.Tap("btnAccounts");
            Sees(s, "[1] Savings 5555 | x5555");
        }
    }
}
