/*
 * Runs the data-access layer's own calls against a bank server started in this process and checks
 * each result against the server's seeded state. InitializeAsync trusts the server's certificate,
 * seeds a Bank, starts it and points SettingsManager at the server's instance service. Every test
 * first runs StartUp, which walks the start-up calls in order and leaves TransactionManager reset
 * and aimed at the bank URL. Because SettingsManager and TransactionManager are used through
 * static members, this setup state carries from one call to the next. The tests then drive login
 * and money movement and read bank.St directly to confirm the server really changed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using BankServer;
using DataAccess;
using DeviceBanking.DTO;
using Xunit;

namespace MobileBanking.Tests
{
    /// <summary>
    /// Starts the bank server in-process on a free 127.0.0.1 port and runs DataAccess's own calls
    /// against it: Optimus instance id and bank address, the settings, the login sequence and a
    /// transfer, each checked against the server's state.
    /// </summary>
    public class BankServerTests : IAsyncLifetime
    {
        /// <summary>
        /// The seeded state the server serves; tests look users up in bank.St to compare replies
        /// with what the server holds.
        /// </summary>
        Bank bank;
        Microsoft.AspNetCore.Builder.WebApplication app;
        string baseUrl;

        public async Task InitializeAsync()
        {
            // The server's certificate is self-signed: trust it as a user root, as the phone does.
            using (var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
            {
                // The store must be opened for writing before Add; the certificate file is read
                // from the test output folder.
                store.Open(OpenFlags.ReadWrite);
                store.Add(X509CertificateLoader.LoadCertificateFromFile(Path.Combine(AppContext.BaseDirectory, "bankserver.crt")));
            }
            bank = TestBank.Seed();
            (app, baseUrl) = await TestBank.Start(bank);
            // Set before any test calls StartUp, whose first step is the instance-id request.
            SettingsManager.OptimusAddress = baseUrl + "Optimus/Optimus.svc";
        }

        public async Task DisposeAsync()
        {
            // Only the server is stopped; the certificate added in InitializeAsync stays in the
            // user's root store.
            await app.StopAsync();
        }

        /// <summary>
        /// Start-up in the app's order: instance id, bank URL, settings timestamp, then settings,
        /// each returning true on success. InstanceID is cleared first so the check after
        /// GetInstanceID sees a value set by this call, not one left by an earlier test.
        /// </summary>
        async Task StartUp()
        {
            SettingsManager.InstanceID = null;
            Assert.True(await SettingsManager.GetInstanceID(1, 7, 42));
            Assert.Equal("42007", SettingsManager.InstanceID);
            Assert.True(await SettingsManager.GetBankURL());
            Assert.Equal(baseUrl, SettingsManager.SetUrlPath);
            Assert.True(await SettingsManager.GetSettingsTimeStamp(1, 7, 1));
            // The timestamp only has to be recent, so anything within the last hour passes.
            Assert.True(SettingsManager.Timestamp > DateTime.UtcNow.AddHours(-1));
            Assert.True(await SettingsManager.GetSettings(1, 7, 1));
            Assert.Equal(baseUrl + "ImageProcessing.svc/", SettingsManager.ImgProcURI);
            // Compared with the server's seeded setting rather than a fixed number, so a change to
            // the seed does not break it.
            Assert.Equal(bank.St.Settings["TimeoutMinutes"], SettingsManager.TimeoutMinutes);
            Assert.Equal("off", SettingsManager.DNSCheck);
            Assert.True(SettingsManager.ShowResetPassword);
            // Reset drops any session a previous test left before the URLs from GetBankURL are
            // handed over.
            TransactionManager.Reset();
            TransactionManager.SetBankURLs(SettingsManager.SetUrlPath);
        }

        [Fact]
        public async Task LoginWithChallengeThenTransferMovesMoney()
        {
            await StartUp();
            var user = bank.St.FindUser("jsmith");

            // IsLoginDisabled answers with a string, hence the comparison with "False".
            Assert.Equal("False", TransactionManager.IsLoginDisabled());
            // The password is left empty here; it is asked for later through the challenge calls.
            Assert.True(TransactionManager.BeginSession("jsmith", "", ClientType.Android, 1, ""));
            Assert.True(TransactionManager.AllowAccess);
            Assert.Equal(user.Features.DepositLimit, TransactionManager.DepositLimit);

            // The challenge is a loop: an empty list asks for the first prompt, each later call
            // sends the answered inputs back and gets the next prompts, and an empty reply means
            // login is done. Here that is the masked password, then one security question, then
            // nothing.
            var inputs = TransactionManager.GetMultiKeyChallenge(new List<MultiKeyInput>());
            var password = Assert.Single(inputs);
            Assert.Equal(MultiKeyAnswerType.MaskedResponse, password.AnswerType);
            password.Answer = user.Password;
            inputs = TransactionManager.GetMultiKeyChallenge(inputs);
            var question = Assert.Single(inputs);
            Assert.Equal(MultiKeyAnswerType.Response, question.AnswerType);
            // The answer is upper-cased, so passing shows the server matches answers without
            // regard to case.
            question.Answer = user.Challenges.Single(c => c.Question == question.Questions[0]).Answer.ToUpper();
            Assert.Empty(TransactionManager.GetMultiKeyChallenge(inputs));
            Assert.True(TransactionManager.LoggedIn);

            // Registering adds the device id to the user's device list on the server, checked on
            // the next line.
            Assert.True(TransactionManager.RegisterDevice("", "", "device-0000000000000001", DeviceBanking.DTO.OperatingSystem.Android));
            Assert.Contains("device-0000000000000001", user.Devices);
            string cookie = TransactionManager.GetMultiKeyCookie();
            Assert.Equal(user.MultiKeyCookie, cookie);
            Assert.Equal(2, TransactionManager.GetUserAgreements().Count);

            var accounts = TransactionManager.GetAccounts(false);
            // Compares sequences, so the accounts must come back in the server's order, not just
            // as the same set.
            Assert.Equal(user.Accounts.Select(a => a.Number), accounts.Select(a => a.Number));
            var checking = accounts.First(a => a.Type == AcctType.DDA);
            var savings = accounts.First(a => a.Type == AcctType.SAV);
            Assert.Equal(2500.00, checking.AvailBal);

            string result = TransactionManager.ScheduleTransfer(new ScheduledTransfer
            {
                Amount = 125.25, Count = 1, Frequency = WebCommInterval.OneTime, TranDate = DateTime.Today,
                FromAccount = checking.Number, ToAccount = savings.Number, FromAccountType = checking.Type, ToAccountType = savings.Type
            });
            // A scheduled transfer returns a numeric id; any other text is the server's message
            // and becomes the assertion's message.
            Assert.True(long.TryParse(result, out _), result);

            accounts = TransactionManager.GetAccounts(false);
            // Balances are doubles, so they are compared to 2 decimal places: 2500.00 − 125.25 =
            // 2374.75.
            Assert.Equal(2500.00 - 125.25, accounts.First(a => a.ID == checking.ID).AvailBal, 2);
            Assert.Equal(savings.AvailBal + 125.25, accounts.First(a => a.ID == savings.ID).AvailBal, 2);
            var grids = TransactionManager.GetAccountHistoryGrids(savings.ID, new HistorySearchSettings { SelectedView = HistoryCycle.Last30Days });
            // The receiving account's history describes the credit with the source account's
            // masked number.
            Assert.Contains(grids.SelectMany(g => g.Transactions), h => h.Amount == 125.25 && h.Description1 == "Transfer from " + checking.MaskedNumber);

            // Too much for the account: refused with the server's reason, nothing moves.
            result = TransactionManager.ScheduleTransfer(new ScheduledTransfer
            {
                Amount = 1000000, Count = 1, Frequency = WebCommInterval.OneTime, TranDate = DateTime.Today, FromAccount = checking.Number, ToAccount = savings.Number
            });
            Assert.StartsWith("Insufficient funds", result);
            // Checked on the server's own account object, so the refusal is shown to leave the
            // balance untouched.
            Assert.Equal(2500.00 - 125.25, user.Account(checking.ID).AvailBal, 2);

            Assert.True(TransactionManager.Logoff());
            // Logoff must remove the server's session, not just end it on the client.
            Assert.Empty(bank.St.Sessions);
        }

        [Fact]
        public async Task WrongPasswordIsAskedAgainWithTheServersMessageAndLocksOnTheThirdTry()
        {
            await StartUp();
            var user = bank.St.FindUser("mjones");
            Assert.True(TransactionManager.BeginSession("mjones", "", ClientType.Android, 1, ""));
            var inputs = TransactionManager.GetMultiKeyChallenge(new List<MultiKeyInput>());
            // Attempts 1 and 2 get the password prompt back with the server's message and no
            // login; the third wrong answer on the next lines replaces the prompt with a single
            // lock message.
            for (int attempt = 1; attempt < 3; attempt++)
            {
                inputs.Single(i => i.Name == "Password").Answer = "not-" + user.Password;
                inputs = TransactionManager.GetMultiKeyChallenge(inputs);
                Assert.Equal("The user ID or password is incorrect.", inputs.Single(i => i.Name == "Password").ValidationError);
                Assert.False(TransactionManager.LoggedIn);
            }
            inputs.Single(i => i.Name == "Password").Answer = "not-" + user.Password;
            Assert.Equal("Too many failed login attempts. Your account is locked. Please contact your bank.", Assert.Single(TransactionManager.GetMultiKeyChallenge(inputs)).Questions[0]);
            Assert.True(user.Locked);

            // Locked: even the right password is refused until the user is unlocked.
            Assert.True(TransactionManager.BeginSession("mjones", "", ClientType.Android, 1, ""));
            var again = TransactionManager.GetMultiKeyChallenge(new List<MultiKeyInput>());
            Assert.StartsWith("Your account is locked", Assert.Single(again).Questions[0]);
            // After the unlock a new session is needed; this user has no security question, so the
            // right password alone ends the challenge.
            Assert.True(TransactionManager.UnlockUser("mjones"));
            Assert.True(TransactionManager.BeginSession("mjones", "", ClientType.Android, 1, ""));
            var inputs2 = TransactionManager.GetMultiKeyChallenge(new List<MultiKeyInput>());
            inputs2.Single(i => i.Name == "Password").Answer = user.Password;
            Assert.Empty(TransactionManager.GetMultiKeyChallenge(inputs2));
            Assert.True(TransactionManager.LoggedIn);
            Assert.True(TransactionManager.Logoff());
        }
    }
}
