/*
 * Moves money through the app's screens against a seeded in-process bank and checks both what the
 * phone shows and what the server stored. The fixture logs in once in InitializeAsync, and every
 * test then starts on whatever screen the previous test left, which is why Menu looks for the menu
 * button on the current screen. Do sends script lines to the device and fails on the first one the
 * device cannot run or that crashes the app. Row and Balance read row indexes and amounts out of
 * the screen text, so tests can tap rows by their label and compare balances before and after.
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
    /// <summary>
    /// One bank server and one phone, logged in once as jsmith, for the money-moving jobs: a transfer,
    /// the scheduled transfers, a mobile deposit and a P2P payment, each driven through the phone's screens.
    /// </summary>
    public class MoneyMovementFixture : IAsyncLifetime
    {
        /// <summary>
        /// The seeded bank the server serves; tests change its settings and read its users directly
        /// while the app runs.
        /// </summary>
        public Bank Bank;
        public Device Phone;
        Microsoft.AspNetCore.Builder.WebApplication app;

        public async Task InitializeAsync()
        {
            Bank = TestBank.Seed();
            (app, var url) = await TestBank.Start(Bank);
            Phone = new Device();
            // Start can return before the login screen is up, and one Wait then takes the next
            // screen.
            var screen = Phone.Start(url);
            if (!screen.Contains("== LoginActivity =="))
                screen = Phone.Wait();
            screen = Do("type \"User ID\" jsmith", "tap Submit", "type Password Password1!", "tap Submit");
            var user = Bank.St.FindUser("jsmith");
            // Any challenge is found by matching the user's seeded questions against the screen,
            // and the stored answer is typed, so no answers are written into the fixture.
            var question = user.Challenges.FirstOrDefault(c => screen.Contains(c.Question));
            if (question != null)
                screen = Do("type Answer " + question.Answer, "tap Submit");
            // Each prompt is handled only if its marker is on screen, in this order: the newsfeed,
            // then a dialog answered No, then one answered Dismiss.
            foreach (var (seen, line) in new[] { ("newsfeedAcceptButton", "tap Accept"), ("[No]", "dialog No"), ("[Dismiss]", "dialog Dismiss") })
                if (screen.Contains(seen))
                    screen = Do(line);
            // Login counts as done only when the Accounts header shows.
            Assert.Contains("TextView headerTitle \"Accounts\"", screen);
            // The phone keeps the settings of the test process's first bank server (every in-process server shares its
            // settings timestamp), so the image-processing address it holds may be that server's: point it at this one.
            DataAccess.TransactionManager.ImgProcURI = url + "ImageProcessing.svc/";
        }

        public async Task DisposeAsync()
        {
            Phone.Quit();
            await app.StopAsync();
        }

        /// <summary>Runs the lines on the phone; each must act on the screen without a crash. Returns the last screen.</summary>
        public string Do(params string[] lines)
        {
            // With no lines the result stays null.
            string screen = null;
            foreach (var line in lines)
            {
                screen = Phone.Run(line);
                // A reply starting "? " marks a line the device could not act on; the failure
                // message names the line and the screen.
                Assert.False(screen.StartsWith("? "), line + ": " + screen);
                Assert.DoesNotContain("app crashed:", screen);
            }
            return screen;
        }

        /// <summary>Opens a menu item from whatever screen is showing, through that screen's menu button.</summary>
        public string Menu(string item)
        {
            var screen = Phone.Run("screen");
            // A dialog left open by an earlier step fails here rather than sitting under the menu
            // tap.
            Assert.DoesNotContain("-- dialog", screen);
            // The pattern takes a button only if it is an ImageButton marked "(tap)" on the same
            // line, so a button that is shown but cannot be tapped is skipped; the first of the
            // four names found wins.
            var button = new[] { "headerMenuImageButton", "menuButton", "headerMenuButton", "menu" }.FirstOrDefault(b => Regex.IsMatch(screen, "ImageButton " + b + " .*\\(tap\\)"));
            Assert.True(button != null, "no menu button on " + screen);
            return Do("tap " + button, "tap " + item);
        }

        /// <summary>The row of the named list that shows the text.</summary>
        public static int Row(string screen, string list, string text)
        {
            // The search starts at the list's name, so the list must be on screen and rows of an
            // earlier list cannot match. The index is the bracketed number of the first row whose
            // line holds the text; for example, "listView" followed by "[2] To Auto Loan 1234 |
            // 250 | 00" gives 2.
            var m = Regex.Match(screen.Substring(screen.IndexOf(" " + list + " ")), @"\[(\d+)\] [^\n]*" + Regex.Escape(text));
            Assert.True(m.Success, "no row with " + text + " in " + screen);
            return int.Parse(m.Groups[1].Value);
        }

        public static decimal Balance(string screen, string account)
        {
            // an accounts list row, or a row of the account chooser
            var m = Regex.Match(screen, Regex.Escape(account) + @"( \|)? x\d+ \| (Available|Available Balance|Current Balance): (\$[\d,.]+)");
            // Parsing uses currency styles in en-US: a row "Rainy Day | x1234 | Available:
            // $1,250.00" takes group 3, "$1,250.00", and gives 1250.00. The optional " |" lets
            // both the list and the chooser row forms match.
            Assert.True(m.Success, "no balance for " + account);
            return decimal.Parse(m.Groups[3].Value, System.Globalization.NumberStyles.Currency, System.Globalization.CultureInfo.GetCultureInfo("en-US"));
        }
    }

    public class MoneyMovementTests : IClassFixture<MoneyMovementFixture>
    {
        readonly MoneyMovementFixture f;

        public MoneyMovementTests(MoneyMovementFixture fixture) { f = fixture; }

        /// <summary>
        /// Formats an amount as en-US currency, for example 150.25 as "$150.25".
        /// </summary>
        static string Money(decimal amount) => amount.ToString("C", System.Globalization.CultureInfo.GetCultureInfo("en-US"));

        [Fact]
        public void TransferMovesTheAmountBetweenTheListedBalancesAfterEndOfDayHeldItBack()
        {
            var screen = f.Menu("btnTransfers");
            screen = f.Do("tap addButton", "tap fromOptionLayout");
            // Balances are read from the chooser before choosing, so the final check compares
            // against amounts the app itself showed.
            decimal savings = MoneyMovementFixture.Balance(screen, "Rainy Day");
            screen = f.Do("tap chooseaccount_recyclerview " + MoneyMovementFixture.Row(screen, "chooseaccount_recyclerview", "Rainy Day"));
            // Choosing a savings account shows the transfer-limit explanation, which
            // continueButton must pass before the to-account is chosen.
            Assert.Contains("explanationTextView \"Savings accounts allow 6 transfers", screen);
            screen = f.Do("tap continueButton", "tap toOptionLayout");
            decimal checking = MoneyMovementFixture.Balance(screen, "Everyday Checking");
            f.Do("tap chooseaccount_recyclerview " + MoneyMovementFixture.Row(screen, "chooseaccount_recyclerview", "Everyday Checking"), "type amountEditText 150.25");

            // With EodProcessing on, the first submit returns the End of Day dialog carrying the
            // server's configured message; finally turns it off even if an assertion fails, so
            // later submits go through.
            f.Bank.St.Settings["EodProcessing"] = "True";
            try
            {
                screen = f.Do("tap Submit");
                Assert.Contains("-- dialog: End of Day --", screen);
                Assert.Contains(f.Bank.St.Settings["EodProcessingMessage"], screen);
            }
            finally
            {
                f.Bank.St.Settings["EodProcessing"] = "False";
            }
            // After Ok the form keeps its fields, and submitting again with end-of-day off
            // completes the transfer.
            screen = f.Do("dialog Ok", "tap Submit");
            Assert.Contains("completeTextView \"Transfer Complete\"", screen);
            Assert.Contains("amountTextView \"$150.25\"", screen);
            Assert.Matches("traceTextView \"Trace Number: \\d+\"", screen);

            screen = f.Do("tap accountsButton");
            // Checking must rise, and savings fall, by exactly 150.25 against the balances read
            // before.
            Assert.Equal(checking + 150.25m, MoneyMovementFixture.Balance(screen, "Everyday Checking"));
            Assert.Equal(savings - 150.25m, MoneyMovementFixture.Balance(screen, "Rainy Day"));
        }

        [Fact]
        public void ScheduledTransferIsEditedThenCancelled()
        {
            var screen = f.Menu("btnTransfers");
            // Scheduled rows show dollars and cents split by " | ", so 100.00 appears as "100 |
            // 00".
            Assert.Contains("From Rainy Day | To Everyday Checking | 100 | 00", screen);
            screen = f.Do("tap listView " + MoneyMovementFixture.Row(screen, "listView", "To Auto Loan 1234 | 250 | 00"));
            Assert.Contains("descriptionTextView \"Car payment\"", screen);
            screen = f.Do("tap editButton", "type amountEditText 275.50", "tap Save");
            Assert.Contains("completeTextView \"Transfer Scheduled\"", screen);
            // Two backs must return to the scheduled list, not to a new-transfer form.
            screen = f.Do("back", "back");
            Assert.DoesNotContain("headerTextView \"New Transfer\"", screen);
            // The edit must reach the bank's stored transfer as well as the screen.
            Assert.Equal(275.50, f.Bank.St.FindUser("jsmith").Transfers.Single(t => t.Sequence == 502).Amount);
            screen = f.Do("tap listView " + MoneyMovementFixture.Row(screen, "listView", "To Auto Loan 1234 | 275 | 50"));
            Assert.Contains("amountTextView \"$275.50\"", screen);
            screen = f.Do("tap cancelButton", "dialog Yes");
            // The cancelled transfer leaves the list while the other scheduled transfer stays.
            Assert.DoesNotContain("Auto Loan 1234 | 275", screen);
            Assert.Contains("From Rainy Day | To Everyday Checking | 100 | 00", screen);
        }

        [Fact]
        public void DepositIsListedPendingAndTheNextCheckIsOverTheDailyLimit()
        {
            // An image file from the build output is used as the photo of both sides of the check.
            string photo = Path.Combine(AppContext.BaseDirectory, "Resources", "drawable", "settings.png");
            var screen = f.Menu("btnDeposits");
            // the help opens on entry until it is switched off (the phone's settings outlive a test class), else by its button
            if (!screen.Contains("deposits_help_text"))
                screen = f.Do("tap helpButton");
            // The help shown must begin with the server's DepositHelpText.
            Assert.True(screen.Contains("deposits_help_text \"" + f.Bank.St.DepositHelpText), screen);
            screen = f.Do("tap ok_button", "tap chooseAccountButton");
            f.Do("tap chooseaccount_recyclerview " + MoneyMovementFixture.Row(screen, "chooseaccount_recyclerview", "Everyday Checking"), "type amountEditText 310.40",
                "camera " + photo, "tap frontTakePix", "camera " + photo, "tap backTakePix", "type descriptionEditText \"Birthday check\"");
            screen = f.Do("tap depositButton");
            Assert.Contains("success_amount \"$310.40\"", screen);
            Assert.Contains("| DDA x5678 | Birthday check | 310 | 40", screen);

            // The amount exceeds what remains of the user's daily limit by one: if the limit were
            // 1000, this gives 1000 − 310.40 + 1 = 690.60, so the day's total becomes 1001.00.
            decimal overDailyLimit = f.Bank.St.FindUser("jsmith").Features.DepositLimit - 310.40m + 1;
            screen = f.Do("tap new_deposit_button", "tap chooseAccountButton");
            // The limit comes from the user's Features, so the second check goes to another
            // account and is still expected to be refused.
            f.Do("tap chooseaccount_recyclerview " + MoneyMovementFixture.Row(screen, "chooseaccount_recyclerview", "Rainy Day"), "type amountEditText " + overDailyLimit,
                "camera " + photo, "tap frontTakePix", "camera " + photo, "tap backTakePix");
            screen = f.Do("tap depositButton");
            Assert.Contains("-- dialog: Failed --", screen);
            Assert.Contains("This deposit amount exceeds your daily limit.", screen);
            // Closing the dialog lets the next test's Menu run, since it refuses to run with a
            // dialog open.
            f.Do("dialog Ok");
        }

        [Fact]
        public void PaymentAppearsInTheHistoryAndIsCancelled()
        {
            var screen = f.Menu("btnP2P");
            screen = f.Do("tap addButton", "type toNameEditText \"Carol Blue\"", "type toEmailEditText carol@example.com", "tap chooseFromAccountButton");
            // The secret code is typed with the payment.
            f.Do("tap chooseaccount_recyclerview " + MoneyMovementFixture.Row(screen, "chooseaccount_recyclerview", "Everyday Checking"), "type amountEditText 45.50", "type secretCodeText blue42");
            screen = f.Do("tap Submit", "tap p2pConfirmConfirmButton");
            Assert.Contains("Your payment to Carol Blue was sent.", screen);
            // the cleared form holds no account: a next payment must choose one again
            Assert.Contains("You must choose a From Account", f.Do("dialog Ok", "back", "type toNameEditText \"Dan Gray\"", "type toEmailEditText dan@example.com", "tap Submit"));
            screen = f.Do("dialog Ok", "back");
            // The row is matched on payee, account, amount and status together, so only the
            // waiting payment is picked.
            int row = MoneyMovementFixture.Row(screen, "listview", "Carol Blue carol@example.com | DDA x5678 | $ | 45 | 50 | Waiting for Recipient");
            screen = f.Do("tap listview " + row, "tap deleteIcon", "dialog Yes");
            // Cancelling keeps the row in the history and changes only its status.
            Assert.Contains("Carol Blue carol@example.com | DDA x5678 | $ | 45 | 50 | Cancelled", screen);
        }
    }
}
