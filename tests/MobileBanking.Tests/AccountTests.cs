/*
 * Drives the Android app on a simulated phone against an in-process bank server to check the
 * account screens: the list, history and its filters, check images, details with unmasking,
 * statements and notices, and the glossary. AccountFixture starts the server from the seed data
 * once for the test class and holds the one Device. Every test first calls Accounts(), so it
 * starts from the account list whatever screen the previous test left. The assertions search the
 * screen text that each Phone call returns.
 */
using System;
using System.IO;
using BankServer;
using Microsoft.AspNetCore.Builder;
using Phone;
using Xunit;

namespace MobileBanking.Tests
{
	/// <summary>One bank server for the accounts jobs; the phone logs in once and goes back to the account list between tests.</summary>
	public sealed class AccountFixture : IDisposable
	{
		/// <summary>
		/// One phone serves every test in the class, so each test runs on the app state the
		/// previous test left behind.
		/// </summary>
		public readonly Device Phone = new Device();
		readonly WebApplication app;
		readonly string url;
		/// <summary>
		/// Set only after the account list has been asserted, so a failed first login is tried
		/// again from the start by the next test's call.
		/// </summary>
		bool loggedIn;

		/// <summary>
		/// Blocks on the async start because xUnit builds fixtures through a plain constructor; the
		/// server and its address then live until Dispose.
		/// </summary>
		public AccountFixture()
		{
			(app, url) = TestBank.Start(TestBank.Seed()).GetAwaiter().GetResult();
		}

		/// <summary>jsmith's account list: the app started and logged in the first time, later the back key until the list is on top.</summary>
		public string Accounts()
		{
			if (loggedIn)
			{
				var now = Phone.Screen();
				// Presses Back while the screen still contains fragment_accountoverview_root, at
				// most eight times, and returns the screen that leaves; unlike the first login,
				// this path asserts nothing.
				for (int i = 0; i < 8 && now.Contains("fragment_accountoverview_root"); i++)
					now = Phone.Back();
				return now;
			}
			var screen = Phone.Start(url);
			// The login field may not be drawn yet when Start returns, so the test waits once for
			// the next screen.
			if (!screen.Contains("\"User ID\""))
				Phone.Wait();
			Phone.Type("User ID", "jsmith");
			Phone.Tap("Submit");
			Phone.Type("Password", "Password1!");
			screen = Phone.Tap("Submit");
			// one of two questions, unless the phone already holds the multi-key cookie
			if (screen.Contains("first pet") || screen.Contains("born"))
			{
				// The answers match jsmith's two seeded questions: Rex for the pet and Springfield
				// for the birthplace.
				Phone.Type("Answer", screen.Contains("first pet") ? "Rex" : "Springfield");
				screen = Phone.Tap("Submit");
			}
			// The newsfeed, a Yes/No prompt and a dismissable dialog may each follow login; each
			// is cleared only when its marker is on screen, so the order of these checks follows
			// the order they appear.
			if (screen.Contains("newsfeedAcceptButton"))
				screen = Phone.Tap("Accept");
			if (screen.Contains("[No] [Yes]"))
				screen = Phone.Dialog("No");
			if (screen.Contains("[Dismiss]"))
				screen = Phone.Dialog("Dismiss");
			Assert.Contains("accounts_recycler_view", screen);
			loggedIn = true;
			return screen;
		}

		public void Dispose()
		{
			// The phone quits before the server stops.
			Phone.Quit();
			app.StopAsync().GetAwaiter().GetResult();
		}
	}

	/// <summary>
	/// Account jobs through the phone: the account list, history with its filter, transaction details and check images,
	/// account details with unmasking, statements and notices as PDF and their download, the glossary.
	/// </summary>
	public class AccountTests : IClassFixture<AccountFixture>
	{
		readonly AccountFixture f;
		Device Phone => f.Phone;

		public AccountTests(AccountFixture fixture)
		{
			f = fixture;
		}

		[Fact]
		public void AccountListShowsEachAccountWithItsTypeColour()
		{
			var screen = f.Accounts();
			Assert.Contains("Everyday Checking | x5678 | Available: $2,500.00 | $ | 2,500 | 00 | colour #2eabc9", screen);
			Assert.Contains("Rainy Day | x5432 | Available: $10,250.55 | $ | 10,250 | 55 | colour #119714", screen);
			Assert.Contains("12 Month CD 2222 | x2222 | Available: $5,000.00 | $ | 5,000 | 00 | colour #aec326", screen);
			Assert.DoesNotContain("noAccountsTextView", screen);
		}

		[Fact]
		public void HistoryFollowsTheChosenCycleOrderAndFilter()
		{
			f.Accounts();
			var screen = Phone.Tap("accounts_recycler_view", 0);
			Assert.Contains("subHeaderTextView \"Last 30 Days\"", screen);
			Assert.Contains("CHECK 1001", screen);
			Assert.DoesNotContain("ATM WITHDRAWAL", screen);
			// Both words must be on screen for this to mean anything, since IndexOf gives -1 for a
			// missing one; the order button then has to swap which group comes first.
			bool pendingFirst = screen.IndexOf("Pending") < screen.IndexOf("Posted");
			screen = Phone.Tap("orderButton");
			Assert.Equal(!pendingFirst, screen.IndexOf("Pending") < screen.IndexOf("Posted"));

			// another cycle from the basic filter
			screen = Phone.Tap("filterButton");
			Assert.Contains("basicRadio \"Basic\" on", screen);
			Assert.DoesNotContain("fromAmountEditText", screen);
			// Row 2 of the basic filter's cycle list, which the next assertion expects to be Life
			// To Date; the ATM withdrawal hidden from the last 30 days then appears.
			Phone.Tap("accountFilterRecyclerView", 2);
			screen = Phone.Tap("searchButton");
			Assert.Contains("subHeaderTextView \"Life To Date\"", screen);
			Assert.Contains("ATM WITHDRAWAL | $ | - | 200 | 00 | Balance: $910.49", screen);

			// search text, amount, check-number and date ranges, transaction type
			Phone.Tap("filterButton");
			Phone.Tap("advancedRadio");
			Phone.Type("searchEditText", "check");
			Phone.Type("fromAmountEditText", "70");
			Phone.Type("toAmountEditText", "130");
			Phone.Type("fromCheckEditText", "1001");
			Phone.Type("toCheckEditText", "1002");
			Phone.Tap("transactionTypeButton");
			Assert.Contains("transactionTypeValueTextView \"Check\"", Phone.Tap("listView", 3));
			Phone.Tap("fromDateValueTextView");
			// CHECK 1001 for $75.50 lies inside both the 70 to 130 amount range and the 1001 to
			// 1002 check range, so this start date five days back is what has to leave it out,
			// while CHECK 1002 for $120 stays.
			Phone.Date(DateTime.Today.AddDays(-5));
			screen = Phone.Tap("searchButton");
			Assert.Contains("subHeaderTextView \"Custom Search\"", screen);
			Assert.Contains("CHECK 1002 | $ | - | 120 | 00", screen);
			Assert.DoesNotContain("CHECK 1001", screen);
			Assert.DoesNotContain("PAYROLL", screen);
		}

		[Fact]
		public void TransactionDocumentsLeadToTheCheckImages()
		{
			// ViewDepositImageCheck on (the seed): the transaction's documents, then the images
			f.Accounts();
			Phone.Tap("accounts_recycler_view", 0);
			var screen = Phone.Tap("CHECK 1001");
			Assert.Contains("AccountHistoryDetailsTransaction_root", screen);
			Assert.Contains("[0] Check # 1001 | 75 | 50", screen);
			screen = Phone.Tap("receiptsList", 0);
			Assert.Contains("accountHeading \"Check Images\"", screen);
			// 8x4 is the default size of Files.Png, described there as a blank check image.
			Assert.Contains("frontImageView image 8x4", screen);
			Assert.Contains("backImageView image 8x4", screen);
		}

		[Fact]
		public void DetailsListTheServersRowsAndUnmaskOnlyWithThePassword()
		{
			f.Accounts();
			Phone.Tap("accounts_recycler_view", 1);
			var screen = Phone.Tap("detailsButton");
			Assert.Contains("expandableListView 8 rows", screen);
			Assert.Contains("Current Balance |   | $10,250.55", screen);
			Assert.Contains("Account Number |   | x5432", screen);

			Phone.Tap("unmaskAccountButton");
			Phone.Type("Password", "Wrong1!");
			// A wrong password must raise the error dialog and, once that is closed, leave the
			// full account number hidden.
			screen = Phone.Dialog("Enter");
			Assert.Contains("-- dialog: Incorrect Password --", screen);
			screen = Phone.Dialog("Ok");
			Assert.DoesNotContain("20098765432", screen);

			Phone.Tap("unmaskAccountButton");
			Phone.Type("Password", "Password1!");
			screen = Phone.Dialog("Enter");
			Assert.Contains("unmaskAccountButton \"Account: 20098765432 Routing: 123456789\"", screen);
		}

		[Fact]
		public void StatementsAndNoticesOpenAsPdfAndDownloadAfterThePermissionAnswer()
		{
			// Saved so the finally block can put the static API level back for the tests that
			// follow.
			var sdk = Android.OS.Build.VERSION.SdkInt;
			// Android 10 asks for the storage permission; its answer must reach the statement's download
			Android.OS.Build.VERSION.SdkInt = Android.OS.BuildVersionCodes.Q;
			// The granted permissions are a static set, changed under its own lock; removing the
			// storage grant makes the app ask for it when the download starts.
			lock (Android.Content.Context.GrantedPermissions)
				Android.Content.Context.GrantedPermissions.Remove(Android.Manifest.Permission.WriteExternalStorage);
			var folder = Path.Combine(Android.OS.Environment.ExternalStorageDirectory, "Download", "PDF");
			try
			{
				f.Accounts();
				Phone.Tap("accounts_recycler_view", 0);
				var screen = Phone.Tap("statementsButton");
				Assert.Contains("statementsRadio \"Statements\" on", screen);
				Assert.Contains("pdfList 3 rows", screen);
				// Row 1 is the statement running from 61 to 31 days ago, titled with its two short
				// dates joined by " to ".
				var title = DateTime.Today.AddDays(-61).ToShortDateString() + " to " + DateTime.Today.AddDays(-31).ToShortDateString();
				screen = Phone.Tap("pdfList", 1);
				Assert.Contains("titleTextView \"" + title + "\"", screen);
				Assert.Matches("pdfView pdf [1-9][0-9]* bytes", screen);
				Phone.Tap("downloadButton");
				// The file is named from the title with slashes turned into dashes and spaces
				// dropped; deleting it between the two taps means the check below reads only what
				// the second tap wrote.
				var file = Path.Combine(folder, "OnlineStatement--" + title.Replace("/", "-").Replace(" ", "") + ".pdf");
				if (File.Exists(file))
					File.Delete(file);
				screen = Phone.Tap("downloadButton", 1);
				Assert.Contains("toast: Downloading...", screen);
				// %PDF is the header Files.Pdf writes first.
				Assert.StartsWith("%PDF", File.ReadAllText(file));

				Phone.Back();
				screen = Phone.Tap("noticesRadio");
				Assert.Contains("pdfList 2 rows", screen);
				Assert.Contains("Fee Schedule Notice", screen);
				screen = Phone.Tap("pdfList", 0);
				Assert.Contains("titleTextView \"Overdraft Notice\"", screen);
				Assert.Matches("pdfView pdf [1-9][0-9]* bytes", screen);
				// an account without statements shows the server's message
				f.Accounts();
				Phone.Tap("accounts_recycler_view", 2);
				Assert.Contains("messageTextView \"There are no statements for this account.\"", Phone.Tap("statementsButton"));
			}
			finally
			{
				// Restored even when an assertion fails, since SdkInt is static and later tests
				// read it.
				Android.OS.Build.VERSION.SdkInt = sdk;
			}
		}

		[Fact]
		public void GlossaryTabExplainsTheTerms()
		{
			f.Accounts();
			Phone.Tap("accounts_recycler_view", 0);
			var screen = Phone.Tap("glossaryButton");
			Assert.Contains("glossaryUnderline", screen);
			Assert.Contains("availableBalanceLabelTextView \"Available Balance\"", screen);
			Assert.Contains("accountNumberTextView \"The number of this account.\"", screen);
		}
	}
}
