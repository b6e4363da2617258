/*
 * Drives bill-pay screens on a scripted phone Device against one in-process bank server shared by
 * the whole test class. The Server fixture owns the server, the Device and the name of the user
 * now logged in, so LoginAs logs in again only when a test needs a different user. Open reaches a
 * menu item from whatever screen a previous test left up. Each test enters data through Device.Run
 * commands and checks the returned screen text, and some also read or change the seeded users on
 * the server directly. Tests may run in any order, which is why one test forces a fresh start
 * around its own changes.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using BankServer;
using Phone;
using Xunit;

namespace MobileBanking.Tests
{
	/// <summary>
	/// Bill-pay jobs on the stand-in phone against one in-process bank server: Allied web bill pay (mjones), iPay web
	/// bill pay (kbrown), native iPay (jsmith) and the bill-pay contact information (jsmith). Each test logs in as its
	/// user (the app starts again only when the user changes) and opens the job from the menu; it checks what the
	/// screen shows after the server kept the test's input.
	/// </summary>
	public class BillPayTests : IClassFixture<BillPayTests.Server>
	{
		/// <summary>
		/// Created once for the class; User records who is logged in so LoginAs can skip the login,
		/// and tests set it to null to force a fresh app start.
		/// </summary>
		public class Server : IDisposable
		{
			public readonly Device Device = new Device();
			public readonly Bank Bank = TestBank.Seed();
			public readonly string Url;
			public string User;
			readonly Microsoft.AspNetCore.Builder.WebApplication app;

			/// <summary>
			/// The constructor cannot await, so it blocks on Start for the server and its base URL.
			/// </summary>
			public Server()
			{
				(app, Url) = TestBank.Start(Bank).Result;
			}

			public void Dispose()
			{
				// The phone is stopped before the server it talks to.
				Device.Quit();
				app.StopAsync().Wait();
			}
		}

		readonly Server phone;
		readonly Device device;

		public BillPayTests(Server fixture)
		{
			phone = fixture;
			device = fixture.Device;
		}

		/// <summary>
		/// Answers come in pairs: an even index holds text to look for on the question screen and
		/// the next index its answer. With ("first pet", "Rex", "born", "Springfield") and a screen
		/// showing "born", the pair at index 2 matches and "Springfield" is typed. Only the first
		/// matching pair is used, so one question at most is answered.
		/// </summary>
		void LoginAs(string user, string password, params string[] answers)
		{
			// Returns without touching the screen, so the next test starts from wherever the last
			// one left the app.
			if (phone.User == user)
				return;
			device.Start(phone.Url);
			device.Run("type \"User ID\" " + user);
			device.Run("tap Submit");
			device.Run("type Password " + password);
			var screen = device.Run("tap Submit");
			var question = answers.Select((a, i) => new { a, i }).FirstOrDefault(x => x.i % 2 == 0 && screen.Contains(x.a));
			if (question != null)
			{
				device.Run("type Answer " + answers[question.i + 1]);
				screen = device.Run("tap Submit");
			}
			if (screen.Contains("newsfeedAcceptButton"))
				screen = device.Run("tap newsfeedAcceptButton");
			// Up to three prompts are closed, answering No where it is offered and Dismiss
			// otherwise; if more are left, the Accounts check below fails.
			for (int i = 0; i < 3 && screen.Contains("-- dialog"); i++)
				screen = device.Run(screen.Contains("[No]") ? "dialog No" : "dialog Dismiss");
			Assert.Contains("headerTitle \"Accounts\"", screen);
			// Updated only after the Accounts header is seen.
			phone.User = user;
		}

		/// <summary>Opens the menu from whichever screen is up and picks an item.</summary>
		string Open(string item)
		{
			// Tries each menu button in turn and stops at the first whose screen lists the item;
			// if none does, the item is tapped anyway and the test's own assertion shows the
			// failure.
			foreach (var button in new[] { "headerMenuImageButton", "menuButton", "bottom_image_button" })
				if (device.Run("tap " + button).Contains(item))
					break;
			return device.Run("tap " + item);
		}

		[Fact]
		public void AlliedEnrolmentThenTheBillPaySitesPage()
		{
			LoginAs("mjones", "Welcome2!");
			// This user is not enrolled, so bill pay opens on the enrolment form; after enrolling,
			// the web view loads the bill-pay sign-on page for the user.
			Assert.Contains("Button enrollButton \"Enroll\"", Open("btnBillPay"));
			device.Run("type firstNameEditText Mary");
			device.Run("type lastNameEditText Jones");
			device.Run("type phoneEditText 555-123-4567");
			device.Run("type emailEditText mary@example.com");
			device.Run("type address1EditText \"12 Oak St\"");
			device.Run("type cityEditText Springfield");
			device.Run("type stateEditText IL");
			device.Run("type zipEditText 62701");
			var screen = device.Run("tap enrollButton");
			Assert.DoesNotContain("enrollButton", screen);
			Assert.Contains("WebView webView url " + phone.Url + "sso/alliedbillpay?user=mjones", screen);
		}

		[Fact]
		public void PhotoPayUploadsTheCamerasImageToTheBillPaySite()
		{
			// enrolled for this test only, on an app started afresh (as is the next test's): the enrolment test may run before or after it
			var mjones = phone.Bank.St.FindUser("mjones");
			// The enrolment flag is set only for this test and restored after Open, the one step
			// that needs it. Clearing User before and after the login makes this test start the
			// app afresh and forces the next test to do the same.
			bool enrolled = mjones.BillPayEnrolled;
			mjones.BillPayEnrolled = true;
			phone.User = null;
			LoginAs("mjones", "Welcome2!");
			phone.User = null;
			Open("btnBillPay");
			mjones.BillPayEnrolled = enrolled;
			string photo = Path.Combine(AppContext.BaseDirectory, "Resources", "drawable", "settings.png");
			// Points the web view's file input at the camera, which then returns the given image
			// when the picture is taken.
			device.Run("fileinput webView");
			device.Run("camera " + photo);
			var screen = device.Run("tap btnTakepicture");
			var payment = Assert.Single(mjones.PhotoPayments);
			// The stored payment's value must equal the file's byte length, so the whole image
			// reached the server; its key comes back in the page URL.
			Assert.Equal(new FileInfo(photo).Length, payment.Value);
			Assert.Contains("WebView webView url " + phone.Url + "sso/alliedbillpay?user=mjones&confirmation=" + payment.Key, screen);
		}

		[Fact]
		public void iPayEnrolmentFromAChosenAccountThenTheSsoPage()
		{
			LoginAs("kbrown", "Secret3!", "color", "Blue");
			var screen = Open("btnBillPay");
			// The account picker offers this account at row 1, which the spinner selection below
			// chooses.
			Assert.Contains("[1] Payroll Checking 9999", screen);
			device.Run("type firstNameEditText Karen");
			device.Run("type lastNameEditText Brown");
			device.Run("type phoneEditText 555-222-3333");
			device.Run("type emailEditText karen@example.com");
			device.Run("type address1EditText \"9 Elm Rd\"");
			device.Run("type cityEditText Madison");
			device.Run("type stateEditText WI");
			device.Run("type zipEditText 53703");
			device.Run("pick accountSpinner 1");
			screen = device.Run("tap enrollButton");
			Assert.Contains("Your enrollment has been successfully submitted.", screen);
			device.Run("dialog Ok");
			// After the success dialog, opening bill pay again goes straight to the sign-on page
			// because the server kept the enrolment.
			Assert.Contains("WebView webView url " + phone.Url + "sso/ipay?user=kbrown", Open("btnBillPay"));
		}

		[Fact]
		public void NativeiPayDisclosuresThenAPaymentEditedAndStopped()
		{
			LoginAs("jsmith", "Password1!", "first pet", "Rex", "born", "Springfield");
			var screen = Open("btnBillPay");
			// Native bill pay first shows the disclosures; Next accepts them and leaves that
			// screen.
			Assert.Contains("Button NextButton \"Next\"", screen);
			screen = device.Run("tap NextButton");
			Assert.DoesNotContain("NextButton", screen);

			// a payment with the rush option
			device.Run("tap addButton");
			device.Run("tap payee_button");
			device.Run("tap \"Visa Card XXX-1881\"");
			device.Run("tap from_button");
			device.Run("tap ListView 1");
			screen = device.Run("tap date_button");
			// Reads the date shown in row 3 of the date list in US format; the arrival-date checks
			// below are computed from it, and row 3 is then chosen.
			var day = DateTime.Parse(Regex.Match(screen, @"\[3\] \w+, (.+)").Groups[1].Value.Trim(), CultureInfo.GetCultureInfo("en-US"));
			device.Run("tap listView1 3");
			device.Run("tap rush_button");
			Assert.Contains("rush_value_text \"NextDay\"", device.Run("tap listView1 2"));
			device.Run("type amount_value 45.5");
			screen = device.Run("tap add_button");
			// With the rush option chosen, arrival is one day after the payment date; the list row
			// splits the amount into dollars and cents, so 45.5 shows as "45 | 50".
			Assert.Contains("Estimated Arrival Date: " + day.AddDays(1).ToString("M/d/yyyy"), screen);
			Assert.Contains("Visa Card XXX-1881 | " + day.ToString("MM/dd/yyyy") + " | $ | 45 | 50", screen);

			// the next payment keeps no rush: the standard arrival
			device.Run("tap addButton");
			device.Run("tap payee_button");
			device.Run("tap \"City Water XXX-0042\"");
			device.Run("tap from_button");
			device.Run("tap ListView 1");
			device.Run("tap date_button");
			device.Run("tap listView1 3");
			device.Run("type amount_value 20");
			screen = device.Run("tap add_button");
			// Without rush the estimated arrival is three days after the same date.
			Assert.Contains("Estimated Arrival Date: " + day.AddDays(3).ToString("M/d/yyyy"), screen);

			// open the Visa payment, edit the amount (the edit offers the payee's rush options), stop it
			int row = int.Parse(Regex.Match(screen, @"\[(\d)\] Visa Card XXX-1881").Groups[1].Value);
			screen = device.Run("tap listView " + row);
			Assert.Contains("ipaypaymentdetailfromtextview \"Rainy Day, XXX-5432\"", screen);
			Assert.Contains("ipaypaymentdetailrushtextview \"NextDay\"", screen);
			Assert.Contains("header_text \"Edit Payment\"", device.Run("tap ipaypaymentdetaileditbutton"));
			// Editing offers the payee's rush options again; NextDay is row 2.
			Assert.Contains("[2] NextDay", device.Run("tap rush_button"));
			device.Run("tap listView1 2");
			device.Run("type amount_value 47.25");
			screen = device.Run("tap add_button");
			Assert.Contains("Visa Card XXX-1881 | " + day.ToString("MM/dd/yyyy") + " | $ | 47 | 25", screen);
			device.Run("tap listView " + row);
			device.Run("tap ipaypaymentdetailcancelbutton");
			// Stopping needs a Yes on the confirmation; afterwards the payment no longer appears
			// in the list.
			screen = device.Run("dialog Yes");
			Assert.Contains("toast: The payment has been successfully stopped.", screen);
			Assert.DoesNotContain("Visa Card XXX-1881", screen);
		}

		[Fact]
		public void BillPayContactInformationIsKeptByTheServer()
		{
			LoginAs("jsmith", "Password1!", "first pet", "Rex", "born", "Springfield");
			Open("btnSettings");
			var screen = device.Run("tap changeBillPayContactInformationButton");
			Assert.Contains("EditText firstNameEditText \"John\"", screen);
			device.Run("type cityEditText Shelbyville");
			device.Run("type address1EditText \"742 Evergreen Ter\"");
			device.Run("tap phoneTypeRadioHome");
			Assert.Contains("toast: Your contact information has been updated.", device.Run("tap saveButton"));
			// Reopening the form shows what the server stored, including the Home phone type
			// chosen before saving.
			screen = device.Run("tap changeBillPayContactInformationButton");
			Assert.Contains("EditText address1EditText \"742 Evergreen Ter\"", screen);
			Assert.Contains("EditText cityEditText \"Shelbyville\"", screen);
			Assert.Contains("RadioButton phoneTypeRadioHome \"Home\" on", screen);
		}
	}
}
