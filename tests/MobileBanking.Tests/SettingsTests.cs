/*
 * Checks the settings screens against a seeded in-process bank, with one fixture per test class
 * that logs in when it is built, using the user ID and password it holds. Tests that change the
 * password or user ID store the new value in the fixture straight away, so LogOutAndIn, which goes
 * back through LogIn, uses it. The phone's app data and some server state outlive a test, so tests
 * restore what they change in finally blocks or at their end, and Dispose clears the remembered
 * user ID. Codes the server sends arrive as inbox messages read by LastCode; authenticator codes
 * come from Totp using the key shown on screen.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using BankServer;
using Phone;
using Xunit;

namespace MobileBanking.Tests
{
	/// <summary>One bank server and one phone for the settings jobs, logged in as jsmith.</summary>
	public sealed class SettingsFixture : IDisposable
	{
		public readonly Bank Bank = TestBank.Seed();
		/// <summary>
		/// The device gets its own folder under the temp path, named with a new GUID, so no two
		/// fixtures share it.
		/// </summary>
		public readonly Device Phone = new Device(Path.Combine(Path.GetTempPath(), "jobs14-tests-" + Guid.NewGuid().ToString("N")));
		readonly Microsoft.AspNetCore.Builder.WebApplication app;
		/// <summary>
		/// Left writable so tests can record changed credentials for later logins.
		/// </summary>
		public string User = "jsmith", Password = "Password1!";

		public SettingsFixture()
		{
			// The phone may have registered with an earlier test's server, so this server is told its name.
			Bank.St.FindUser(User).DeviceNickname = "Test phone";
			(app, var url) = TestBank.Start(Bank).Result;
			Phone.QuietMillis = 250;
			string screen = Phone.Start(url);
			// Up to 20 further screens are waited for; LogIn is then tried on whatever screen is
			// showing.
			for (int i = 0; i < 20 && !screen.Contains("== LoginActivity =="); i++)
				screen = Phone.Wait();
			LogIn(screen);
		}

		/// <summary>From the login form: user ID, password, the challenge question if asked, then past the prompts.</summary>
		public string LogIn(string screen)
		{
			// A user ID the app keeps (set by a user ID change) takes the form straight to the password.
			if (screen.Contains("hint \"User ID\""))
			{
				Phone.Type("User ID", User);
				Phone.Tap("Submit");
			}
			Phone.Type("Password", Password);
			screen = Phone.Tap("Submit");
			// The challenge answer is chosen by a phrase in the question.
			if (screen.Contains("first pet") || screen.Contains("city were you born"))
			{
				Phone.Type("Answer", screen.Contains("first pet") ? "Rex" : "Springfield");
				screen = Phone.Tap("Submit");
			}
			// Prompts are matched by their dialog titles and handled in this order, each only if
			// it is present.
			foreach (var (mark, run) in new[] { ("newsfeedAcceptButton", "tap newsfeedAcceptButton"), ("Push Notifications --", "dialog No"), ("Your Login Options --", "dialog Dismiss") })
				if (screen.Contains(mark))
					screen = Phone.Run(run);
			return screen;
		}

		/// <summary>The side menu, from the header of whichever screen is on top.</summary>
		public void Menu()
		{
			// menuButton is tried first; when the device answers "?" the header button is tapped
			// instead.
			if (Phone.Run("tap menuButton").StartsWith("?"))
				Phone.Run("tap headerMenuImageButton");
		}

		public string Settings()
		{
			Menu();
			return Phone.Tap("btnSettings");
		}

		public string LogOutAndIn()
		{
			Menu();
			// Logout is confirmed, then home leads back to the login form, which the next line
			// requires.
			Phone.Tap("btnLogout");
			Phone.Dialog("Yes");
			var screen = Phone.Tap("home");
			Assert.Contains("== LoginActivity ==", screen);
			return LogIn(screen);
		}

		/// <summary>
		/// The code is the six digits after "is" in the body of the most recent Inbox message, so
		/// after a resend the newer code is taken.
		/// </summary>
		public string LastCode() => Regex.Match(Bank.St.FindUser(User).Messages.Last(m => m.Folder == "Inbox").Message.Body, @"is (\d{6})").Groups[1].Value;

		public void Dispose()
		{
			Phone.Quit();
			// The phone's app data outlives this class: forget the changed user ID the app remembered.
			AppData.Setting("Username", "");
			// Dispose is synchronous, so the stop task is waited on.
			app.StopAsync().Wait();
		}
	}

	public class SettingsTests : IClassFixture<SettingsFixture>
	{
		readonly SettingsFixture f;
		readonly Device phone;

		public SettingsTests(SettingsFixture fixture)
		{
			f = fixture;
			phone = fixture.Phone;
		}

		[Fact]
		public void SettingsHubSavesTheDeviceNicknameStartScreenAndSendsTheLogFile()
		{
			f.Settings();
			phone.Type("nickNameEditText", "Kitchen tablet");
			// Leaving through menuButton saves the nickname, which the server then holds.
			Assert.Contains("toast: Your device name has been updated.", phone.Tap("menuButton"));
			Assert.Equal("Kitchen tablet", f.Bank.St.FindUser(f.User).DeviceNickname);
			phone.Tap("btnSettings");
			phone.Tap("startScreenButton");
			// Row 1 of the start-screen list picks the shortcuts screen and row 0 the accounts
			// screen.
			Assert.Contains("startScreenValue \"Shortcuts Screen\"", phone.Run("tap LayoutList 1"));
			try
			{
				// the next login opens on the shortcuts
				Assert.Contains("Transfers_shortcut_light", f.LogOutAndIn());
			}
			finally
			{
				// the app data is shared with the other test classes
				AppData.Setting("StartScreen", "Accounts Screen");
			}
			// On the shortcuts screen the menu is reached by bottom_image_button.
			phone.Tap("bottom_image_button");
			phone.Tap("btnSettings");
			phone.Tap("startScreenButton");
			Assert.Contains("startScreenValue \"Accounts Screen\"", phone.Run("tap LayoutList 0"));
			// Switching on dark mode must set the app's static Colors flag; it is switched off
			// again at once.
			Assert.Contains("darkModeSwitch on", phone.Check("darkModeSwitch", true));
			Assert.True(AndroidMobileBanking.Colors.IsDarkMode);
			phone.Check("darkModeSwitch", false);
			phone.Tap("sendMessageButton");
			Assert.Contains("toast: Message Sent!", phone.Dialog("Yes"));
			// The log file reaches the server as a message whose subject starts with "Log File -
			// Android".
			Assert.Contains(f.Bank.St.FindUser(f.User).Messages, m => m.Message.Subject.StartsWith("Log File - Android"));
		}

		[Fact]
		public void AccountNicknamesAndHiddenAccountsShowInTheAccountsList()
		{
			f.Settings();
			phone.Tap("accountNicknamesButton");
			phone.Type("Everyday Checking", "Bills account");
			Assert.Contains("toast: Account Options successfully updated!", phone.Tap("SaveButton"));
			phone.Tap("hideShowAccountButton");
			// The check below expects account x2222 to disappear once the fourth switch is on.
			phone.Run("check Switch 3 on");
			Assert.Contains("toast: Account Options successfully updated!", phone.Tap("btn_save"));
			f.Menu();
			var screen = phone.Tap("btnAccounts");
			Assert.True(screen.Contains("[0] Bills account | x5678"), screen);
			Assert.DoesNotContain("x2222", screen);
			// The account is shown again at the end so the other tests see every account; the
			// nickname stays.
			f.Settings();
			phone.Tap("hideShowAccountButton");
			phone.Run("check Switch 3 off");
			phone.Tap("btn_save");
		}

		[Fact]
		public void ChangedPasswordIsTheOneTheNextLoginTakes()
		{
			f.Settings();
			var screen = phone.Tap("passwordButton");
			Assert.Contains("The new password must have at least 8 characters.", screen);
			phone.Type("currentPasswordEditText", f.Password);
			phone.Type("newPasswordEditText", "Autumn2031");
			// A confirmation that does not match is entered first, to get the mismatch toast.
			phone.Type("confirmPasswordEditText", "Autumn2032");
			Assert.Contains("toast: Your confirm password doesn't match the new password.", phone.Tap("updateButton"));
			phone.Type("confirmPasswordEditText", "Autumn2031");
			Assert.Contains("toast: Success!", phone.Tap("updateButton"));
			// The fixture's password is updated so this and every later login in the class uses
			// it.
			f.Password = "Autumn2031";
			Assert.Contains("== LoggedInActivity ==", f.LogOutAndIn());
		}

		[Fact]
		public void ChangedUserIdIsTheOneTheNextLoginTakes()
		{
			f.Settings();
			phone.Tap("changeUserIDButton");
			phone.Type("changelogin_new_edittext", "ab");
			// Two characters fail the six-character rule.
			Assert.Contains("toast: The user ID must be at least 6 letters or digits.", phone.Tap("changelogin_change_button"));
			phone.Type("changelogin_new_edittext", "johnq1999");
			Assert.Contains("toast: User ID sucessfully updated!", phone.Tap("changelogin_change_button"));
			// The new ID is also remembered in app data, which Dispose clears.
			f.User = "johnq1999";
			Assert.Contains("== LoggedInActivity ==", f.LogOutAndIn());
		}

		[Fact]
		public void TwoStepVerificationAcceptsTheAuthenticatorCodeOnly()
		{
			f.Settings();
			var screen = phone.Tap("twoStepVerificationButton");
			// The key is read from the screen as a base32 run of A–Z and 2–7.
			string key = Regex.Match(screen, "Key: ([A-Z2-7]+)").Groups[1].Value;
			Assert.Contains("toast: Key has been copied to clipboard.", phone.Tap("stepTwoKeyCode"));
			// To be sure the code is wrong, 111111 is typed whenever 000000 happens to be the
			// current code.
			phone.Type("stepTwoCode", "000000" == Totp(key) ? "111111" : "000000");
			Assert.Contains("Invalid Code.", phone.Tap("saveButton"));
			phone.Dialog("Ok");
			phone.Type("stepTwoCode", Totp(key));
			Assert.Contains("stepTwoMigrationCodeSuccess \"Migration code accepted\"", phone.Tap("saveButton"));
		}

		[Fact]
		public void ChangedEmailAddressIsListedAfterItsCode()
		{
			f.Settings();
			var screen = phone.Tap("emailButton");
			// The list starts with two addresses, and row 1 is the one edited.
			Assert.Contains("listView 2 rows", screen);
			phone.Run("tap listView 1");
			phone.Type("editTextEmail", "jq@example.org");
			Assert.Contains("A confirmation code was sent to jq@example.org.", phone.Tap("buttonSave"));
			phone.Type("editTextCode", "000000");
			Assert.Contains("toast: The entered code is invalid.", phone.Tap("buttonSubmit"));
			// A resend adds a new code message, and LastCode reads the newest one.
			Assert.Contains("toast: The code has been resent.", phone.Tap("buttonResend"));
			phone.Type("editTextCode", f.LastCode());
			screen = phone.Tap("buttonSubmit");
			Assert.Contains("toast: Your e-mail address has been changed.", screen);
			// The changed address keeps row 1 and the alert it is used for.
			Assert.Contains("[1] jq@example.org | Used for: Large withdrawal", screen);
		}

		[Fact]
		public void NewInternationalAddressIsKeptByTheServer()
		{
			f.Settings();
			phone.Tap("addressButton");
			phone.Type("addressOneText", "12 Main St");
			// An empty city stops the step before the server is asked.
			Assert.Contains("toast: City must be filled out.", phone.Tap("changeAddressNextButton"));
			phone.Type("cityText", "Springfield");
			phone.Type("stateText", "IL");
			phone.Type("zipCodeText", "62701");
			// The field formats ten digits as "(555) 123-4567" while they are typed, and Type
			// returns the screen showing that.
			Assert.Contains("phoneNumText2 \"(555) 123-4567\"", phone.Type("phoneNumText2", "5551234567"));
			phone.Tap("changeAddressNextButton");
			phone.Check("internationalNewSwitch", true);
			phone.Type("addressOneNewText", "1 Rue de Rivoli");
			phone.Type("cityNewText", "Paris");
			phone.Type("stateNewText", "IDF");
			phone.Type("countryNewText2", "France");
			phone.Type("zipCodeNewText", "75001");
			phone.Type("phoneNumNewText2", "3314000000");
			Assert.Contains("Your address has been changed.", phone.Tap("newAddressSubmit"));
			var address = f.Bank.St.FindUser(f.User).Address;
			// The server keeps both the new city and the old one.
			Assert.Equal("Paris", address.NewCity);
			Assert.Equal("Springfield", address.OldCity);
			phone.Dialog("Ok");
		}

		[Fact]
		public void NewMobilePhoneIsKeptOnlyWithTheRightCode()
		{
			f.Settings();
			phone.Tap("changeMobilePhoneButton");
			phone.Type("changemobilephone_edittext", "555765");
			// Six digits are refused by the ten-digit rule.
			Assert.Contains("toast: Must enter a valid 10-digit phone number", phone.Tap("changemobilephone_change_button"));
			phone.Type("changemobilephone_edittext", "5557654321");
			Assert.Contains("toast: Code sent!", phone.Tap("changemobilephone_change_button"));
			phone.Type("edittext_changemobilephone_code", "000000");
			Assert.Contains("The code you entered was incorrect.", phone.Tap("changemobilephone_change_button"));
			phone.Dialog("Ok");
			phone.Type("edittext_changemobilephone_code", f.LastCode());
			Assert.Contains("Mobile Phone Number has been updated!", phone.Tap("changemobilephone_change_button"));
			Assert.Equal("5557654321", f.Bank.St.FindUser(f.User).MobilePhone);
			phone.Dialog("Ok");
		}

		[Fact]
		public void ProjectStepsAreCompletedAndAProjectIsPostponed()
		{
			f.Settings();
			var screen = phone.Tap("offersAndAgreementsButton");
			Assert.Contains("ProjectsListView 2 rows", screen);
			screen = phone.Run("tap ProjectsListView 0");
			Assert.Contains("header_text \"Go paperless\"", screen);
			phone.Tap("I Agree");
			// The first step embeds its agreement PDF as Base64 in the viewer's file parameter;
			// decoding that as ASCII and finding "code is N" gives the code to type.
			string pdf = Encoding.ASCII.GetString(Convert.FromBase64String(Regex.Match(screen, @"index\.html\?file=([A-Za-z0-9+/=]+)").Groups[1].Value));
			phone.Type("EditText", Regex.Match(pdf, @"code is (\d+)").Groups[1].Value);
			screen = phone.Tap("I Agree");
			// Two steps are checked once the agreement is accepted.
			Assert.Equal(2, Regex.Matches(screen, "image checkmark").Count);
			// the e-mail step by SMS: the code goes to the phone's carrier address, which joins the e-mail list (removed again for the e-mail job)
			Assert.Contains("\"Your phone number:\"", phone.Tap("SMS"));
			phone.Type("EditText", "5551234567");
			phone.Tap("Send Code");
			phone.Dialog("Ok");
			phone.Type("EditText", f.LastCode());
			Assert.Equal(3, Regex.Matches(phone.Tap("Submit Code"), "image checkmark").Count);
			// Exactly one carrier address must have been added; removing it leaves the two
			// addresses the e-mail test expects.
			Assert.Equal(1, f.Bank.St.FindUser(f.User).Emails.RemoveAll(e => e.EmailAddress == "5551234567@vtext.com"));
			phone.Tap("back_button");
			phone.Run("tap ProjectsListView 1");
			Assert.Contains("We will remind you later.", phone.Tap("postpone_button"));
			// Projects[1] is the second row, which was postponed.
			Assert.Equal("Postponed", f.Bank.St.FindUser(f.User).Projects[1].Project.Status);
			phone.Dialog("Ok");

			// a project the server marks required opens after login; its two-step step, for a user without two-step, takes the authenticator's code
			var user = f.Bank.St.FindUser(f.User);
			// The originals are saved so finally can restore them.
			var (project, key) = (user.Projects[1].Project, user.TwoStepKey);
			(project.Status, user.TwoStepKey) = ("Required", null);
			try
			{
				screen = f.LogOutAndIn();
				Assert.Contains("header_text \"Security check-up\"", screen);
				phone.Type("Confirm Passcode", Totp(Regex.Match(screen, "Key: ([A-Z2-7]+)").Groups[1].Value));
				screen = phone.Tap("Submit");
				Assert.DoesNotContain("Key: ", screen);
				// Submitting the passcode leaves a new key stored on the server.
				Assert.NotNull(user.TwoStepKey);
				phone.Tap("decline_button");
				Assert.Contains("You declined.", phone.Dialog("Yes"));
				Assert.Equal("Declined", project.Status);
				Assert.Contains("headerTitle \"Accounts\"", phone.Dialog("Ok"));
			}
			finally
			{
				// the other jobs find the two-step and the project as they were
				user.TwoStepKey = key;
				// After a decline the status stays Declined; only a run that stopped earlier is
				// set back to New.
				if (project.Status == "Required")
					project.Status = "New";
			}
		}

		/// <summary>
		/// The time step is Unix seconds divided by 30, so the code changes every 30 seconds; at 90
		/// seconds the step is 3.
		/// </summary>
		static string Totp(string key) => Bank.Totp(key, DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 30);
	}
}
