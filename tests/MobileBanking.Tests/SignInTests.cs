/*
 * Runs the sign-in jobs end to end: a class fixture starts one seeded bank server and the phone
 * app against it, and each test sends text commands to the phone (Run, Tap, Dialog) and checks the
 * rendered screen text. Tests also read and change the bank's in-memory state through f.Bank.St,
 * which the server answers from. The phone, the app's saved settings in AppData and the bank state
 * carry over from one test to the next. So the constructor returns the app to an empty user-ID
 * form, tests restore any setting they change in a finally block, and most tests end by logging
 * out.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using BankServer;
using Phone;
using Xunit;

namespace MobileBanking.Tests
{
    /// <summary>One bank server and the phone for the start-up, login, quick-login, session and logout jobs.</summary>
    public sealed class SignInFixture : IAsyncLifetime
    {
        /// <summary>
        /// Seeded state the server answers from; tests change its settings and users directly and
        /// the phone sees the effect.
        /// </summary>
        public Bank Bank;
        public string Url;
        /// <summary>
        /// One phone for every test in the class, so a screen left open by one test is where the
        /// next begins.
        /// </summary>
        public readonly Device Phone = new Device();
        /// <summary>
        /// Kept only so DisposeAsync can stop the server.
        /// </summary>
        Microsoft.AspNetCore.Builder.WebApplication app;

        /// <summary>
        /// xUnit calls this once before the first test of the class, so the first constructor
        /// already finds the app started.
        /// </summary>
        public async Task InitializeAsync()
        {
            // A fresh load of seed.json for each test class, so changes made by another class's
            // tests are not seen here.
            Bank = TestBank.Seed();
            (app, Url) = await TestBank.Start(Bank);
            Phone.Start(Url);
        }

        /// <summary>
        /// Runs after the last test of the class: the phone is quit before the server is stopped.
        /// </summary>
        public async Task DisposeAsync()
        {
            Phone.Quit();
            await app.StopAsync();
        }
    }

    /// <summary>
    /// Sign-in jobs driven through the phone from the launcher: version enforcement, log in with the server's
    /// challenges, quick-login methods, agreement and post-login prompts, forgot password, a screen's challenge,
    /// log out, session timeout and push notifications. The start-up itself (with and without the server) is
    /// DeviceTests.
    /// </summary>
    public class SignInTests : IClassFixture<SignInFixture>
    {
        readonly SignInFixture f;
        Device Phone => f.Phone;

        /// <summary>
        /// xUnit builds a new instance for each test, so this reset runs before every test.
        /// </summary>
        public SignInTests(SignInFixture fixture)
        {
            f = fixture;
            // each job starts from the user-ID form with no session; a user ID the app saved (a quick-login method,
            // a changed user ID) would be sent at once, so it is cleared as the phone's app data would be
            bool saved = AppData.Setting("Username") != "";
            if (saved)
                AppData.Setting("Username", "");
            // With no saved ID and the user-ID hint already on screen, the app is not restarted; a
            // test that ended on LoggedInActivity, for example, forces a restart.
            if (saved || !Phone.Screen().Contains("EditText hint \"User ID\""))
                Phone.Start(f.Url);
        }

        /// <summary>
        /// Each line is one phone command, run in order; only the screen after the last one is
        /// returned, and null for no lines.
        /// </summary>
        string Do(params string[] lines)
        {
            string screen = null;
            foreach (var line in lines)
                screen = Phone.Run(line);
            return screen;
        }

        /// <summary>Answers the nags that follow a login (once per install) with their "not now" buttons.</summary>
        string Nags(string screen)
        {
            // The dialogs are checked in this fixed order against the latest screen, so Push
            // Notifications, then Your Login Options, then Password Expiration are each dismissed
            // if shown; one appearing earlier than its turn is left open.
            foreach (var (title, button) in new[] { ("Push Notifications", "No"), ("Your Login Options", "Dismiss"), ("Password Expiration", "Later") })
                if (screen.Contains("-- dialog: " + title))
                    screen = Phone.Dialog(button);
            return screen;
        }

        /// <summary>
        /// Answers no security question or picture, so it only fits users whose login goes straight
        /// from password to the accounts.
        /// </summary>
        string Login(string user, string password) => Nags(Do("type \"User ID\" " + user, "tap Submit", "type Password " + password, "tap Submit"));

        UserData User(string name) => f.Bank.St.FindUser(name);

        [Fact]
        public void ASupportedVersionAboveTheAppsPromptsOrBlocks()
        {
            var settings = f.Bank.St.Settings;
            try
            {
                // 2.0 is above the app's own version, so Prompt offers an update dialog whose
                // Later button goes on to the user-ID form.
                settings["CurrentSupportedVersion"] = "2.0";
                settings["EnforceSupportedVersion"] = "Prompt";
                // Every settings change in these tests is stamped in SettingsChanged before the
                // phone restarts to read it.
                f.Bank.SettingsChanged = DateTime.UtcNow;
                var screen = Phone.Start(f.Url);
                Assert.Contains("-- dialog: Update Available --", screen);
                Assert.Contains("Current Supported Version: 2.0", screen);
                Assert.Contains("EditText hint \"User ID\"", Phone.Dialog("Later"));

                // Force turns the same version check into the Update Required dead end.
                settings["EnforceSupportedVersion"] = "Force";
                f.Bank.SettingsChanged = DateTime.UtcNow;
                screen = Phone.Start(f.Url);
                Assert.Contains("== DeadendActivity ==", screen);
                Assert.Contains("deadend_header \"Update Required\"", screen);
            }
            finally
            {
                // Restores 1.0 and Ignore and restarts, so the next test does not start on the
                // dead end.
                settings["CurrentSupportedVersion"] = "1.0";
                settings["EnforceSupportedVersion"] = "Ignore";
                f.Bank.SettingsChanged = DateTime.UtcNow;
                Phone.Start(f.Url);
            }
        }

        [Fact]
        public void PasswordThenTheServersQuestionOpenTheAccounts()
        {
            var screen = Do("type \"User ID\" jsmith", "tap Submit", "type Password Wrong1!", "tap Submit");
            Assert.Contains("toast: Error: The user ID or password is incorrect.", screen);
            // Home and the user ID again: the new session grades no answer the app still holds from the last one
            Assert.DoesNotContain("toast:", Do("tap home", "type \"User ID\" jsmith", "tap Submit"));
            screen = Do("type Password Wrong1!", "tap Submit");
            // the field keeps the wrong answer (its hint is gone): typed into by its id
            var field = Regex.Match(screen, "EditText (#\\d+) \"•••••••\" password").Groups[1].Value;
            screen = Do("type " + field + " Password1!", "tap Submit");
            // Single picks the one seeded challenge whose question is on screen and fails the test
            // if none or several are shown.
            var question = User("jsmith").Challenges.Single(c => screen.Contains("TextView \"" + c.Question + "\""));
            screen = Nags(Do("type Answer " + question.Answer, "tap Submit"));
            // The news-feed screen is accepted only when it appears.
            if (screen.Contains("newsfeedAcceptButton"))
                screen = Phone.Tap("newsfeedAcceptButton");
            Assert.Contains("== LoggedInActivity ==", screen);
            Assert.Contains("[0] Everyday Checking | x5678 | Available: $2,500.00", screen);
            Assert.Contains("[3] 12 Month CD 2222", screen);
            // Back with Yes logs out, leaving the phone on the way to the user-ID form.
            Do("back", "dialog Yes");
        }

        [Fact]
        public void ThePictureTheSeedGaveIsChosenAmongOthers()
        {
            var screen = Do("type \"User ID\" lwhite", "tap Submit", "type Password Empty4!", "tap Submit");
            Assert.Contains("TextView \"Choose your picture.\"", screen);
            // A local function reading the screen variable at the time of the call, so each
            // Picture(8) looks at the screen from the previous step; it turns the ImageButton
            // drawn side x side into a tap command by its id.
            string Picture(int side) => "tap " + Regex.Match(screen, @"ImageButton (#\d+) image " + side + "x" + side).Groups[1].Value;
            screen = Do(Picture(8), "tap Submit");
            Assert.Contains("toast: Error: That is not your picture.", screen);
            // the third wrong answer in a row locks the user: the server's message over the user-ID form
            screen = Do(Picture(8), "tap Submit");
            // a user ID the app saved (a quick-login method) is not sent again after the lock
            AppData.Setting("Username", "lwhite");
            // Third wrong picture in a row; Single proves the lock message shows once even though
            // a saved user ID exists.
            screen = Do(Picture(8), "tap Submit");
            Assert.Single(Regex.Matches(screen, "toast: Authentication Failed: Too many failed login attempts. Your account is locked. Please contact your bank."));
            Assert.Contains("EditText hint \"User ID\"", screen);
            // Unlocked directly in the bank state so the same user can log in again.
            User("lwhite").Locked = false;
            screen = Do("type \"User ID\" lwhite", "tap Submit", "type Password Empty4!", "tap Submit");
            screen = Nags(Do(Picture(User("lwhite").Picture), "tap Submit"));
            if (screen.Contains("newsfeedAcceptButton"))
                screen = Phone.Tap("newsfeedAcceptButton");
            Assert.Contains("== LoggedInActivity ==", screen);
            Do("back", "dialog Yes");
        }

        [Fact]
        public void MaintenanceTurnsASavedUserIDAwayOnce()
        {
            // With logins disabled the server answers with the maintenance dialog.
            f.Bank.St.Settings["LoginDisabled"] = "True";
            try
            {
                // the saved user ID is sent at the start; the maintenance answer leaves the form, with no second try
                AppData.Setting("Username", "jsmith");
                var screen = Phone.Start(f.Url);
                // Exactly one dialog: the saved user ID was sent once and not retried.
                Assert.Single(Regex.Matches(screen, "-- dialog: Site Maintenance --"));
                Assert.DoesNotContain("-- dialog", Phone.Dialog("Ok"));
            }
            finally
            {
                // Restored even if an assertion failed, together with the saved ID.
                f.Bank.St.Settings["LoginDisabled"] = "False";
                AppData.Setting("Username", "");
            }
        }

        [Fact]
        public void PinSwipeAndFingerprintSetUpInSettingsLogInAgain()
        {
            AppData.PhoneKnownTo(User("mjones"));
            Login("mjones", "Welcome2!");
            // Each entry is the settings switch, the set-up entries (the same code or pattern
            // twice, as a confirmation), a wrong entry or null, and the right entry; the
            // fingerprint needs no set-up and has no wrong entry.
            var methods = new[]
            {
                ("PinSwitch", new[] { "type pinView_editText 1357", "type pinView_editText 1357" }, "type pinView_editText 9999", "type pinView_editText 1357"),
                ("swipeSwitch", new[] { "swipe swipe_node1 swipe_node5 swipe_node9", "swipe swipe_node1 swipe_node5 swipe_node9" }, "swipe swipe_node3 swipe_node5", "swipe swipe_node1 swipe_node5 swipe_node9"),
                ("biometricSwitch", new string[0], null, "fingerprint ok")
            };
            try
            {
                foreach (var (sw, setUp, wrong, right) in methods)
                {
                    Do("tap headerMenuImageButton", "tap btnSettings", "check " + sw + " on");
                    Do(setUp);
                    // After each set-up the server holds a quick-login value for the user.
                    Assert.NotNull(User("mjones").Pin);
                    // Logs out and taps Home, which lands on the login screen offering the chosen
                    // method.
                    var screen = Do("tap menuButton", "tap btnLogout", "dialog Yes", "tap home");
                    Assert.Contains("== LoginActivity ==", screen);
                    if (wrong != null)
                        Assert.Contains("toast: Error: The user ID or password is incorrect.", Do(wrong));
                    screen = Nags(Do(right));
                    Assert.Contains("== LoggedInActivity ==", screen);
                    Assert.Contains("[0] Checking 3333 | x3333 | Available: $820.75", screen);
                }
                // a phone older than Android 10 asks for the finger in the app's own dialog
                Android.OS.Build.VERSION.SdkInt = (Android.OS.BuildVersionCodes)28;
                Assert.Contains("-- dialog: Sign in --", Do("tap headerMenuImageButton", "tap btnLogout", "dialog Yes", "tap home"));
                // A failed finger leaves the same dialog up for another try.
                Assert.Contains("-- dialog: Sign in --", Do("fingerprint fail"));
                Assert.Contains("[0] Checking 3333 | x3333", Nags(Do("fingerprint ok")));
            }
            finally
            {
                // Restored before the logout below, so later tests see the newer Android level.
                Android.OS.Build.VERSION.SdkInt = Android.OS.BuildVersionCodes.Tiramisu;
                // back to the full password, as the next jobs expect
                Do("tap headerMenuImageButton", "tap btnSettings", "check FullSwitch on", "tap menuButton", "tap btnLogout", "dialog Yes");
            }
            // Switching back to the full password removes the quick-login value at the server.
            Assert.Null(User("mjones").Pin);
        }

        [Fact]
        public void RequiredAgreementTakesTheUserIDThenEnrolsAndBackLogsOff()
        {
            // a bank that sends no agreements at all: the app says it can't go on
            var agreements = User("lgreen").Agreements;
            // The list is swapped for an empty one and the old list is put back in finally.
            User("lgreen").Agreements = new System.Collections.Generic.List<DeviceBanking.DTO.UserAgreement>();
            try
            {
                Assert.Contains("-- dialog: Unable To Connect --", Do("type \"User ID\" lgreen", "tap Submit", "type Password Change4!", "tap Submit"));
            }
            finally
            {
                User("lgreen").Agreements = agreements;
                // Restart clears the error dialog for the rest of the test.
                Phone.Start(f.Url);
            }

            var screen = Do("type \"User ID\" lgreen", "tap Submit", "type Password Change4!", "tap Submit");
            Assert.Contains("headerTextView \"Mobile Banking Agreement\"", screen);
            // The field must hold the user's own ID; "someone" is refused with a toast.
            Assert.Contains("toast: You must enter your User ID in the text field to accept the agreement.", Do("type editText someone", "tap \"I Agree\""));
            // an enrolment the server turns away (the session ended there) leaves the agreement up and the user outside
            lock (f.Bank.St)
                f.Bank.St.Sessions.Clear();
            screen = Do("type editText lgreen", "tap \"I Agree\"");
            Assert.Contains("toast: I'm sorry, there was an error processing your request, please try again later.", screen);
            Assert.Contains("headerTextView \"Mobile Banking Agreement\"", screen);
            // Closing and logging in again shows the agreement once more, as the user is not yet
            // enrolled.
            Assert.Contains("headerTextView \"Mobile Banking Agreement\"", Do("tap closeButton", "type \"User ID\" lgreen", "tap Submit", "type Password Change4!", "tap Submit"));
            screen = Do("type editText lgreen", "tap \"I Agree\"");
            Assert.Contains("== LoggedInActivity ==", screen);
            Assert.Contains("[1] Savings 9999 | x9999 | Available: $12,000.00", screen);
            Assert.True(User("lgreen").Agreements.Single().Enrolled);
            // Enrolment also leaves a cookie value stored for the user.
            Assert.NotNull(User("lgreen").MultiKeyCookie);
            // the password changed 85 days ago expires in 5
            Assert.Contains("Your password will expire in 5 days.", screen);
            Nags(screen);
            // Back on the last screen, confirmed, logs off at the server; Home leads to the login screen
            Assert.Contains(f.Bank.St.Sessions.Values, s => s.UserName == "lgreen" && s.LoggedIn);
            Assert.Contains("Are you sure you want to logout?", Do("back"));
            Assert.Contains("TextView \"Your session has ended.\"", Phone.Dialog("Yes"));
            // After confirming, no session of lgreen's is left at the server.
            Assert.DoesNotContain(f.Bank.St.Sessions.Values, s => s.UserName == "lgreen");
            Assert.Contains("EditText hint \"User ID\"", Phone.Tap("home"));
        }

        [Fact]
        public void ForcedPasswordAndUserIDChangesBeforeTheAccounts()
        {
            // rgray's password has expired, so the change form comes up before the accounts.
            var screen = Login("rgray", "Expired5!");
            Assert.Contains("currentPasswordEditText", screen);
            screen = Do("type currentPasswordEditText Expired5!", "type newPasswordEditText Renewed77", "type confirmPasswordEditText Renewed77", "tap Update");
            // The server now stores the new password.
            Assert.Equal("Renewed77", User("rgray").Password);
            screen = Nags(screen);
            Assert.Contains("Your current User ID is : rgray", screen);
            // "rg" has two characters, under the six the rule asks for.
            Assert.Contains("toast: The user ID must be at least 6 letters or digits.", Do("type changelogin_new_edittext rg", "tap changelogin_change_button"));
            screen = Do("type changelogin_new_edittext robgray1", "tap changelogin_change_button");
            Assert.Contains("toast: User ID sucessfully updated!", screen);
            Assert.Contains("[0] Checking 2222 | x2222 | Available: $300.00", screen);
            // Looked up by full name, because the user name is now robgray1 and rgray no longer
            // matches.
            Assert.Equal("robgray1", f.Bank.St.Users.Single(u => u.FullName == "Robert Gray").UserName);
            Do("back", "dialog Yes");
        }

        [Fact]
        public void ForgotPasswordSendsTheServersTemporaryPassword()
        {
            var user = User("kbrown");
            // The reset replaces the password and its change time, so both are saved and put back
            // in finally.
            var (password, changed) = (user.Password, user.PasswordChanged);
            try
            {
                Do("tap \"Forgot your password?\"", "type uName_editText kbrown", "type subject_editText Blue kite");
                // An address without a full domain is refused by a toast.
                Assert.Contains("toast: Email is invalid", Do("type email_editText kevin.brown@example", "tap Submit"));
                var screen = Do("type email_editText someone@example.com", "tap Submit");
                // A valid address that is not kbrown's is refused with this message.
                Assert.Contains("The user ID and e-mail address do not match our records.", screen);
                screen = Do("dialog Close", "type uName_editText kbrown", "type email_editText kevin.brown@example.com", "type subject_editText Blue kite", "tap Submit");
                Assert.Contains("-- dialog: Password Reset --", screen);
                // The last message sent to the user carries the temporary password, which must
                // equal the password the server now stores.
                var mail = user.Messages.Last().Message;
                Assert.Equal("Blue kite", mail.Subject);
                Assert.Equal("Your temporary password is " + user.Password, mail.Body);
                Assert.Contains("EditText hint \"User ID\"", Phone.Dialog("Close"));
            }
            finally
            {
                (user.Password, user.PasswordChanged) = (password, changed);
            }
        }

        [Fact]
        public void TransfersAskTheSeedsQuestionFirst()
        {
            // kbrown's login asks a question answered with "Blue".
            Nags(Do("type \"User ID\" kbrown", "tap Submit", "type Password Secret3!", "tap Submit", "type Answer Blue", "tap Submit"));
            var screen = Do("tap headerMenuImageButton", "tap btnTransfers");
            // Opening Transfers asks a second question before the list.
            Assert.Contains("TextView \"What street did you grow up on?\"", screen);
            screen = Do("type Answer Oak", "tap Submit");
            Assert.Contains("toast: The answer to your security question is incorrect.", screen);
            // After a wrong answer the Transfers button is shown again to retry.
            Assert.Contains("transfers_button", screen);
            screen = Do("tap transfers_button", "type Answer maple", "tap Submit");
            Assert.Contains("noTransfersTextView \"No Transfers\"", screen);
            Do("tap menuButton", "tap btnLogout", "dialog Yes");
        }

        [Fact]
        public void TwoStepVerificationIsSetUpFirstThenMessagesAskTheAuthenticatorCode()
        {
            // Kept as an array so the same login can run twice.
            string[] login = { "type \"User ID\" kbrown", "tap Submit", "type Password Secret3!", "tap Submit", "type Answer Blue", "tap Submit" };
            Nags(Do(login));
            Assert.Contains("-- dialog: Two-Step Verification Required --", Do("tap headerMenuImageButton", "tap btnMessages"));
            // The set-up dialog shows the key that the test's own codes are made from.
            var key = Regex.Match(Phone.Dialog("Setup Now"), "stepTwoKeyCode \"Key: (\\w+)\"").Groups[1].Value;
            // Step is Unix seconds divided by 30: at 1,700,000,015 seconds it is 56,666,667, so a
            // code made in one step and checked in the next could differ.
            string Code() => Bank.Totp(key, DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 30);
            Assert.Contains("stepTwoMigrationCodeSuccess", Do("type stepTwoCode " + Code(), "tap saveButton"));
            Do("back", "tap menuButton", "tap btnLogout", "dialog Yes", "tap home");
            Nags(Do(login));
            Assert.Contains("TextView \"Enter the code from your authenticator app.\"", Do("tap headerMenuImageButton", "tap btnMessages"));
            // A five-digit code is refused with a toast.
            Assert.Contains("toast: The code is incorrect.", Do("type Answer 12345", "tap Submit"));
            // The shortcut opens Messages again, and the current code from the key opens the
            // inbox.
            Assert.Contains("messagesInboxRadio", Do("tap Messages_shortcut_light", "type Answer " + Code(), "tap Submit"));
            Do("tap messagesMenuButton", "tap btnLogout", "dialog Yes");
        }

        [Fact]
        public void ASessionPastTheServersTimeoutCountsDown()
        {
            var settings = f.Bank.St.Settings;
            try
            {
                Login("mjones", "Welcome2!");
                // Losing focus covers the screen with the secure layout; regaining focus brings
                // back the main one.
                Assert.Contains("RelativeLayout rl_Secure", Do("focus off"));
                Assert.Contains("RelativeLayout rl_Main", Do("focus on"));
                Do("back", "dialog Yes");
                // 0.1 minutes is 6 seconds, so the 7-second wait passes it and the Session
                // Expiring dialog is up.
                settings["TimeoutMinutes"] = "0.1";
                f.Bank.SettingsChanged = DateTime.UtcNow;
                Phone.Start(f.Url);
                Login("mjones", "Welcome2!");
                var screen = Phone.Run("wait 7");
                Assert.Contains("-- dialog: Session Expiring --", screen);
                Assert.Matches("Logging out in [0-9]+ seconds", screen);
                // Continue closes the dialog and keeps the session.
                Assert.DoesNotContain("Session Expiring", Phone.Dialog("Continue"));
                // the server's session lasts as long as the app's: Messages still lists the bank's
                Assert.Contains("| Welcome", Do("tap headerMenuImageButton", "tap btnMessages"));
                // The shortened timeout still holds, so a second 7-second wait shows the dialog
                // again.
                Assert.Contains("Session Expiring", Phone.Run("wait 7"));
                Assert.Contains("TextView \"Your session has ended.\"", Phone.Dialog("Log Out"));
                // the end of the 30-second countdown logs off as well
                Phone.Tap("home");
                Login("mjones", "Welcome2!");
                Assert.Contains("Session Expiring", Phone.Run("wait 7"));
                // 31 seconds runs past the 30-second countdown, ending the session without a tap.
                Assert.Contains("TextView \"Your session has ended.\"", Phone.Run("wait 31"));
                // the app's session ended with the server's, which no call renewed
                Assert.DoesNotContain(f.Bank.St.Sessions.Values, s => s.UserName == "mjones" && DateTime.Now - s.LastUse < TimeSpan.FromMinutes(f.Bank.St.TimeoutMinutes));
            }
            finally
            {
                // Restores the 5-minute timeout and restarts the phone with it.
                settings["TimeoutMinutes"] = "5";
                f.Bank.SettingsChanged = DateTime.UtcNow;
                Phone.Start(f.Url);
            }
        }

        [Fact]
        public void ALaterScreenBindingTheTimerKeepsOnlyItsOwnTimeoutQueued()
        {
            // a timeout left queued for a closed screen would end a later session in the background
            var expiration = DataAccess.TransactionManager.Expiration;
            int first = 0, second = 0;
            try
            {
                // 300 ms ahead, so both timers would fire well within the one-second sleep.
                DataAccess.TransactionManager.Expiration = DateTime.Now.AddMilliseconds(300);
                var service = new AndroidMobileBanking.TimerService();
                service.StartTimer(() => first++);
                service.StartTimer(() => second++);
                System.Threading.Thread.Sleep(1000);
            }
            finally
            {
                DataAccess.TransactionManager.Expiration = expiration;
            }
            // The first callback never ran and the second ran once: binding a second time replaced
            // the first queued timeout.
            Assert.Equal((0, 1), (first, second));
        }

        [Fact]
        public void PushSwitchRegistersTheTokenAndARenewedOneFollows()
        {
            var user = User("mjones");
            Login("mjones", "Welcome2!");
            var screen = Do("tap headerMenuImageButton", "tap btnSettings", "check pushNotificationsSwitch on");
            // Turning the switch on registers exactly one token at the server.
            var token = Assert.Single(user.FirebaseTokens).Value;
            // the bank renews the token: the messaging service hands it to the app, which sends it after the next login
            Do("newtoken", "tap menuButton", "tap btnLogout", "dialog Yes", "tap home");
            Login("mjones", "Welcome2!");
            // Still one token after the next login, and it is no longer the first one.
            Assert.NotEqual(token, Assert.Single(user.FirebaseTokens).Value);
            screen = Do("tap headerMenuImageButton", "tap btnSettings");
            Assert.Contains("Switch pushNotificationsSwitch on", screen);
            Do("check pushNotificationsSwitch off");
            // Turning the switch off removes the user's token at the server.
            Assert.Empty(user.FirebaseTokens);
            Do("tap menuButton", "tap btnLogout", "dialog Yes");
        }
    }
}
