/*
 * Runs card-control and business screens on a scripted phone Device, logged in once against one
 * in-process bank server. The LoggedIn fixture starts the server, launches the app and logs in in
 * its constructor, and every test shares that one session. Open reaches a menu item from the
 * screen the previous test left, so each test backs out of the screens it opened. Tests change
 * values through Device.Run commands and then reopen the screen to see that the server kept them.
 */
using System;
using System.IO;
using System.Threading;
using BankServer;
using Phone;
using Xunit;

namespace MobileBanking.Tests
{
	/// <summary>
	/// Card and business jobs on the stand-in phone, logged in once as jsmith against one in-process bank server:
	/// card control, card alerts, travel memos, authorize and user admin.
	/// Each test starts from the app's menu and checks what the screen shows after the server kept its input.
	/// </summary>
	public class CardsAndBusinessTests : IClassFixture<CardsAndBusinessTests.LoggedIn>
	{
		/// <summary>
		/// Logging in here, once for the class, means no test logs in itself and all share the
		/// server state the others changed.
		/// </summary>
		public class LoggedIn : IDisposable
		{
			public readonly Device Device = new Device();
			public readonly Bank Bank = TestBank.Seed();
			readonly Microsoft.AspNetCore.Builder.WebApplication app;

			public LoggedIn()
			{
				(app, var url) = TestBank.Start(Bank).Result;
				Device.Start(url);
				// Waits for the app to finish launching before the first field is typed.
				Device.Run("wait");
				Device.Run("type \"User ID\" jsmith");
				Device.Run("tap Submit");
				Device.Run("type Password Password1!");
				var screen = Device.Run("tap Submit");
				// Answers whichever of the two security questions the server asks, if any.
				if (screen.Contains("first pet") || screen.Contains("born"))
				{
					Device.Run("type Answer " + (screen.Contains("first pet") ? "Rex" : "Springfield"));
					screen = Device.Run("tap Submit");
				}
				if (screen.Contains("newsfeedAcceptButton"))
					screen = Device.Run("tap newsfeedAcceptButton");
				// Closes up to three prompts after login, No where it is offered and Dismiss
				// otherwise.
				for (int i = 0; i < 3 && screen.Contains("-- dialog"); i++)
					screen = Device.Run(screen.Contains("[No]") ? "dialog No" : "dialog Dismiss");
				Shows("headerTitle \"Accounts\"", screen);
			}

			public void Dispose()
			{
				Device.Quit();
				app.StopAsync().Wait();
			}
		}

		readonly Device device;

		public CardsAndBusinessTests(LoggedIn fixture)
		{
			device = fixture.Device;
		}

		/// <summary>
		/// The whole screen goes into the failure message so a mismatch shows what was displayed.
		/// </summary>
		static void Shows(string text, string screen) => Assert.True(screen.Contains(text), "not on screen: " + text + "\n" + screen);

		/// <summary>Opens the menu from whichever screen is up and picks an item (each test closes the screens it opened over it).</summary>
		string Open(string item)
		{
			// userAdminBackButton is in the list so Open also works from the user-admin screen,
			// where a test ends up after changing a switch.
			foreach (var button in new[] { "headerMenuImageButton", "hamburgerButton", "menuButton", "userAdminBackButton" })
				if (device.Run("tap " + button).Contains(item))
					break;
			return device.Run("tap " + item);
		}

		[Fact]
		public void CardControlSavesNicknameBlocksAndLimit()
		{
			Open("btnCardControl");
			device.Run("tap listView 1");
			device.Run("type NicknameEditText \"Spare ATM\"");
			device.Run("check FreezeInternationalSwitch on");
			device.Run("check InPersonOnlySwitch on");
			device.Run("type TransactionLimitEditText 35x0"); // the number keyboard has no letters
			// Leaving with unsaved changes raises a warning; No keeps the form open so the update
			// can be sent.
			var screen = device.Run("tap backButton");
			Shows("You have changes that have not been saved.", screen);
			device.Run("dialog No");
			Shows("toast: Your card has been successfully updated!", device.Run("tap updateButton"));
			// After the update the app leaves the card detail and returns to the card list, which
			// this waits for.
			screen = device.Run("wait 9");
			Shows("[1] Spare ATM | 5559 | MasterCard ATM", screen);
			Assert.DoesNotContain("cardcontrol_root", screen);
			screen = device.Run("tap listView 1");
			// The limit entered as "35x0" comes back formatted as "$350".
			Shows("TransactionLimitEditText \"$350\"", screen);
			Shows("FreezeInternationalSwitch on", screen);
			Shows("InPersonOnlySwitch on", screen);
			device.Run("back");
		}

		[Fact]
		public void CardAlertsAndContactsAreKeptByTheServer()
		{
			Open("btnCardControl");
			device.Run("tap listView 0");
			device.Run("tap cardAlertButton");
			device.Run("check internationalSmsChk on");
			device.Run("type highThresholdAmtTxt 900");
			device.Run("type card_addr_value2 \"jsmith.alt@example.com\"");
			// One Save sends both the alert settings and the contact address, and each gets its
			// own toast.
			var screen = device.Run("tap Save");
			Shows("toast: Alerts have been updated!", screen);
			Shows("toast: Contact Info has been updated!", screen);
			device.Run("tap custom_header_back");
			screen = device.Run("tap cardAlertButton");
			Shows("internationalSmsChk on", screen);
			Shows("highThresholdAmtTxt \"900\"", screen);
			Shows("card_addr_value2 \"jsmith.alt@example.com\"", screen);
			device.Run("back");
			device.Run("back");
		}

		[Fact]
		public void TravelMemoIsCreatedListedAndCancelled()
		{
			Open("btnCardControl");
			device.Run("tap listView 0");
			var screen = device.Run("tap travelMemosButton");
			// Two memos are seeded, so the new one lands in row 2.
			Shows("travelMemoListView 2 rows", screen);
			device.Run("tap createTravelMemoBtn");
			device.Run("type email_edit_text_cardcontrols_travel_memo_create john.smith@example.com");
			device.Run("type phone_edit_text_cardcontrols_travel_memo_create 555-123-4567");
			device.Run("type trip_name_edit_text_cardcontrols_travel_memo_create Lisbon");
			// The end date is set six days after the form's default start date.
			var start = DateTime.Today; // the form's start date
			device.Run("tap end_date_button_cardcontrols_travel_memo_create");
			device.Run("date " + start.AddDays(6).ToString("yyyy-MM-dd"));
			device.Run("tap change_locations_button_cardcontrols_travel_memo_create");
			device.Run("tap LayoutList 8");
			device.Run("tap doneButton");
			screen = device.Run("tap fragment_edit_button_cardcontrols_travel_memo_create");
			Shows("toast: Travel memo successfully created!", screen);
			Shows("[2] " + start.ToString("MMM | dd | yyyy") + " | Lisbon | Status: Active", screen);
			device.Run("tap travelMemoListView 2");
			device.Run("tap buttonRemove");
			screen = device.Run("dialog Yes");
			// A cancelled memo stays in the list with its status changed.
			Shows("Lisbon | Status: Cancelled", screen);
			device.Run("back");
			device.Run("back");
		}

		[Fact]
		public void AuthorizeOneItemAndDenyTheOther()
		{
			var screen = Open("btnAuthorize");
			Shows("itemsListView 2 rows", screen);
			// Items are indexed from 0; once the first is authorized, the remaining item moves up
			// to row 0.
			screen = device.Run("tap itemsListView 0");
			Shows("ACH Review", screen);
			device.Run("tap authorizeButton");
			screen = device.Run("dialog Yes");
			Shows("toast: Payroll Dec for $18,250.00 was authorized.", screen);
			Shows("itemsListView 1 rows", screen);
			device.Run("tap itemsListView 0");
			device.Run("tap denyButton");
			screen = device.Run("dialog Yes");
			Shows("toast: Your wire transfer has been rejected.", screen);
			// Denying the last item leaves the list empty.
			Shows("There are no items waiting for authorization.", screen);
		}

		[Fact]
		public void LockAndUnlockASubUser()
		{
			var screen = Open("btnUserAdmin");
			Shows("[1] Mary Jones | on", screen);
			// The switch shows whether the sub-user is active; tapping it locks the user, and
			// reopening the list reads the new state from the server.
			screen = device.Run("tap theSwitch 1");
			Shows("toast: You locked Mary Jones!", screen);
			screen = Open("btnUserAdmin");
			Shows("[1] Mary Jones | off", screen);
			screen = device.Run("tap theSwitch 1");
			Shows("toast: You unlocked Mary Jones!", screen);
		}
	}
}
