/*
 * Drives the app on a Device against an in-process bank server seeded by TestBank, to check secure
 * messages, e-alerts, tax documents and the btnMoneyDesktop menu item. The fixture owns the server
 * and the phone for the whole test class, and InitializeAsync must run before LogIn can reach the
 * server. LogIn starts the app only when a different user is recorded, so the tests share one
 * session in whatever order xUnit runs them. Menu opens the side menu through whichever button the
 * current screen has. Tests assert on the screen text Device returns, then read Bank.St to confirm
 * what the server actually received.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BankServer;
using Phone;
using Xunit;

namespace MobileBanking.Tests
{
    /// <summary>One bank server and one phone for the secure-message, e-alert, document and Money Desktop jobs.</summary>
    public sealed class MessagesAlertsAndDocumentsPhone : IAsyncLifetime
    {
        /// <summary>
        /// The host started by TestBank.Start, kept so DisposeAsync can stop it.
        /// </summary>
        Microsoft.AspNetCore.Builder.WebApplication app;
        public Bank Bank;
        public string Url;
        public Device Device = new Device();
        /// <summary>
        /// The user of the last finished login; null until then and never cleared, so a repeat call
        /// for the same ID leaves the phone alone.
        /// </summary>
        public string User;

        public async Task InitializeAsync()
        {
            Bank = TestBank.Seed();
            (app, Url) = await TestBank.Start(Bank);
        }

        public async Task DisposeAsync()
        {
            Device.Quit();
            await app.StopAsync();
        }

        /// <summary>Starts the app and logs in as the user (password, then the challenge question if asked), unless already in.</summary>
        public void LogIn(string user, string password)
        {
            if (User == user)
                return;
            Device.Start(Url);
            Device.Type("User ID", user);
            Device.Tap("Submit");
            Device.Type("Password", password);
            var screen = Device.Tap("Submit");
            // The challenge answer is chosen by a word in the question shown; null means no
            // challenge screen came up and the flow goes straight on.
            var answer = screen.Contains("first pet") ? "Rex" : screen.Contains("born") ? "Springfield" : screen.Contains("colo") ? "Blue" : null;
            if (answer != null)
            {
                Device.Type("Answer", answer);
                screen = Device.Tap("Submit");
            }
            if (screen.Contains("newsfeedAcceptButton"))
                screen = Device.Tap("newsfeedAcceptButton");
            // Dialogs can stack: the text after the last "-- dialog" marker is the top one, and
            // the first of Dismiss, No or Ok shown there in brackets is pressed; an unknown dialog
            // throws with the whole screen as the message.
            while (screen.Contains("-- dialog"))
            {
                var top = screen.Substring(screen.LastIndexOf("-- dialog"));
                screen = Device.Dialog(new[] { "Dismiss", "No", "Ok" }.FirstOrDefault(b => top.Contains("[" + b + "]")) ?? throw new InvalidOperationException(screen));
            }
            // User is set only after this check, so a failed login is tried again on the next
            // call.
            Assert.Contains("== LoggedInActivity ==", screen);
            User = user;
        }

        /// <summary>Opens the menu from whatever screen's menu button is showing and taps the item.</summary>
        public string Menu(string item)
        {
            // Device.Run answers with text starting "?" when it cannot act, so each button is
            // tried in turn and the first that works opens the menu before the item is tapped.
            foreach (var button in new[] { "headerMenuImageButton", "messagesMenuButton", "showMenuButton", "header_menu_button", "moneydesktopMenuButton", "bottom_image_button" })
                if (!Device.Run("tap " + button).StartsWith("?"))
                    return Device.Tap(item);
            throw new InvalidOperationException("no menu button on screen: " + Device.Screen());
        }
    }

    public class MessagesAlertsAndDocumentsTests : IClassFixture<MessagesAlertsAndDocumentsPhone>
    {
        readonly MessagesAlertsAndDocumentsPhone phone;
        Device device => phone.Device;

        public MessagesAlertsAndDocumentsTests(MessagesAlertsAndDocumentsPhone phone) { this.phone = phone; }

        [Fact]
        public void AMessageIsDeletedToTrashAndANewOneWithAnAttachmentIsListedInSent()
        {
            phone.LogIn("jsmith", "Password1!");
            var screen = phone.Menu("btnMessages");
            Assert.Contains("Welcome to secure messaging", screen);
            // Checking the sender of row 0 confirms the expected seeded message is the one being
            // deleted.
            Assert.Contains("from_detail \"Customer Service\"", device.Tap("messagesListView", 0));
            device.Tap("delete_button");
            device.Dialog("Yes");
            Assert.Contains("Welcome to secure messaging", device.Tap("messagesTrashRadio"));
            // A real file is written to the temp folder so the device's file picker has something
            // to hand the app.
            var file = Path.Combine(Path.GetTempPath(), "question.txt");
            File.WriteAllText(file, "statement copy");
            device.Tap("newMessageButton");
            device.Tap("chooseSubjectButton");
            device.Tap("list", 1);
            device.PickFile(file);
            Assert.Contains("attachmentValueTextView \"question.txt\"", device.Tap("attachmentButton"));
            device.Type("messageBodyEditText", "Please explain fee 42.");
            Assert.Contains("Your message has been sent.", device.Tap("sendButton"));
            device.Dialog("Ok");
            Assert.Contains("Card question", device.Tap("messagesSentRadio"));
            // The server adds the sent message last; comparing sender, subject, body and the
            // single attachment's name checks each field reached the bank.
            var sent = phone.Bank.St.FindUser("jsmith").Messages.Last().Message;
            Assert.Equal(new[] { "Customer Service", "Card question", "Please explain fee 42.", "question.txt" }, new[] { sent.From, sent.Subject, sent.Body, sent.Attachments.Single().Value });
        }

        [Fact]
        public void AnEAlertFromATemplateIsListed()
        {
            phone.LogIn("jsmith", "Password1!");
            // One seeded alert is listed as [1], so saving the new one must add row [2].
            Assert.Contains("[1] Large withdrawal | x5432 | Savings withdrawal", phone.Menu("btnEalerts"));
            device.Tap("eAlertPlusButton");
            device.Tap("listView_eAlertCreate", 0);
            device.Tap("checkBox", 1);
            device.Type("editText_eAlertCreateAmount1", "250");
            device.Type("editText_eAlertCreateNote", "Rainy day low");
            Assert.Contains("[2] Low balance | x5432 | Rainy day low", device.Tap("btn_eAlertCreateSave"));
        }

        [Fact]
        public void ATaxDocumentOpensAsPdfAndDownloads()
        {
            phone.LogIn("jsmith", "Password1!");
            Assert.Contains("[1] 1098 Mortgage Interest 2025 x1234", phone.Menu("btnDocuments"));
            // The pattern needs a byte count with no leading zero, so an empty PDF view fails.
            Assert.Matches("documents_pdfView pdf [1-9][0-9]* bytes", device.Tap("documents_recycler_view", 1));
            device.Tap("pdf_document_download");
            Assert.Contains("toast: Downloading...", device.Tap("downloadButton"));
            // The download's file name is the title with spaces removed and a "Document--" prefix;
            // reading it as text is enough to find the holder's name.
            var pdf = File.ReadAllText(Path.Combine(Android.OS.Environment.ExternalStorageDirectory, "Download", "PDF", "Document--1098MortgageInterest2025x1234.pdf"));
            Assert.Contains("John Smith", pdf);
        }

        [Fact]
        public void MoneyDesktopShowsTheErrorAndShortcutsOrTheBanksLink()
        {
            phone.LogIn("jsmith", "Password1!");
            // first the provider does not know the user: the bank's error reply
            var user = phone.Bank.St.FindUser("jsmith");
            // Clearing enrollment on the server's user makes it send the error reply; finally
            // restores the flag even if Menu throws, because the other tests share this bank.
            user.MoneyDesktopEnrolled = false;
            string screen;
            try
            {
                screen = phone.Menu("btnMoneyDesktop");
            }
            finally
            {
                user.MoneyDesktopEnrolled = true;
            }
            Assert.Contains("There was an error connecting to Money Manager.", screen);
            // Dismissing the error leaves the app on the shortcuts screen.
            Assert.Contains("relativeLayout_Shortcuts", device.Dialog("Ok"));
            screen = phone.Menu("btnMoneyDesktop");
            // Once enrolled, the web view loads the server's sso/moneydesktop address with the
            // user ID as its query.
            Assert.Contains("moneydesktopWebView url " + phone.Url + "sso/moneydesktop?user=jsmith", screen);
        }
    }
}
