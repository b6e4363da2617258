using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using BankServer;
using Phone;
using Xunit;

namespace MobileBanking.Tests
{
    /// <summary>One bank server and one phone for the secure-message, e-alert, document and Money Desktop jobs (issue 12).</summary>
    public sealed class Jobs12Phone : IAsyncLifetime
    {
        Microsoft.AspNetCore.Builder.WebApplication app;
        public Bank Bank;
        public string Url;
        public Device Device = new Device();
        public string User;

        public async Task InitializeAsync()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Bank = new Bank(State.Load(Path.Combine(AppContext.BaseDirectory, "seed.json")));
            app = BankHost.Build(port, Bank);
            await app.StartAsync();
            Url = "https://127.0.0.1:" + port + "/";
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
            var answer = screen.Contains("first pet") ? "Rex" : screen.Contains("born") ? "Springfield" : screen.Contains("colo") ? "Blue" : null;
            if (answer != null)
            {
                Device.Type("Answer", answer);
                screen = Device.Tap("Submit");
            }
            if (screen.Contains("newsfeedAcceptButton"))
                screen = Device.Tap("newsfeedAcceptButton");
            while (screen.Contains("-- dialog:"))
                screen = Device.Dialog(screen.Substring(screen.LastIndexOf("-- dialog:")).Contains("[Dismiss]") ? "Dismiss" : "No");
            Assert.Contains("== LoggedInActivity ==", screen);
            User = user;
        }

        /// <summary>Opens the menu from whatever screen's menu button is showing and taps the item.</summary>
        public string Menu(string item)
        {
            foreach (var button in new[] { "headerMenuImageButton", "messagesMenuButton", "showMenuButton", "header_menu_button", "moneydesktopMenuButton" })
                if (!Device.Run("tap " + button).StartsWith("?"))
                    return Device.Tap(item);
            throw new InvalidOperationException("no menu button on screen: " + Device.Screen());
        }
    }

    public class Jobs12Tests : IClassFixture<Jobs12Phone>
    {
        readonly Jobs12Phone phone;
        Device device => phone.Device;

        public Jobs12Tests(Jobs12Phone phone) { this.phone = phone; }

        [Fact]
        public void SecureMessagesAreReadDownloadedDeletedToTrashAndSentWithAnAttachment()
        {
            phone.LogIn("jsmith", "Password1!");
            var screen = phone.Menu("btnMessages");
            Assert.Contains("[0] Dec", screen);
            Assert.Contains("Welcome to secure messaging", screen);
            Assert.Contains("Your auto loan", screen);

            screen = device.Tap("messagesListView", 0);
            Assert.Contains("subject_detail \"Welcome to secure messaging\"", screen);
            Assert.Contains("from_detail \"Customer Service\"", screen);
            device.Tap("attachment_button");
            screen = device.Tap("list", 0);
            Assert.Contains("toast: Downloading...", screen);
            Assert.StartsWith("%PDF", File.ReadAllText(Path.Combine(device.DataDir, "sdcard", "Download", "welcome.pdf")));
            device.Back();

            device.Tap("delete_button");
            screen = device.Dialog("Yes");
            Assert.Contains("subject_detail \"Your auto loan\"", screen);
            device.Tap("back");
            screen = device.Tap("messagesTrashRadio");
            Assert.Contains("Welcome to secure messaging", screen);

            var file = Path.Combine(device.DataDir, "question.txt");
            File.WriteAllText(file, "statement copy");
            device.Tap("newMessageButton");
            device.Tap("chooseContactButton");
            device.Tap("list", 1);
            Assert.Contains("toast: You must select a subject.", device.Tap("sendButton"));
            device.Tap("chooseSubjectButton");
            device.Tap("list", 0);
            device.PickFile(file);
            Assert.Contains("attachmentValueTextView \"question.txt\"", device.Tap("attachmentButton"));
            device.Type("messageBodyEditText", "Please explain fee 42.");
            screen = device.Tap("sendButton");
            Assert.Contains("Your message has been sent.", screen);
            device.Dialog("Ok");
            screen = device.Tap("messagesSentRadio");
            Assert.Contains("Account question", screen);
            screen = device.Tap("messagesListView", 0);
            Assert.Contains("description \"Please explain fee 42.\"", screen);
            Assert.Contains("[0] question.txt", device.Tap("attachment_button"));
        }
    }
}
