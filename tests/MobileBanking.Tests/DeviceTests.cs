using System.IO;
using System.Threading.Tasks;
using BankServer;
using Phone;
using Xunit;

// The phone and the bank address are process-wide, as on a device: the test classes run one after the other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MobileBanking.Tests
{
    /// <summary>
    /// Starts the app through the stand-in phone and reads its first screens: with the bank server the splash and
    /// then the login form; with no server the launcher's connection-error dead end, whose button starts it again.
    /// </summary>
    public class DeviceTests
    {
        static readonly Device device = new Device();

        [Fact]
        public async Task WithTheBankServerTheSplashLeadsToTheLoginScreen()
        {
            var (app, url) = await TestBank.Start(TestBank.Seed());
            try
            {
                var screen = device.Start(url);
                Assert.Contains("screens: LoadingSplashActivity > SplashActivity > LoginActivity", screen);
                Assert.Contains("== LoginActivity ==", screen);
                Assert.Contains("EditText hint \"User ID\"", screen);
            }
            finally
            {
                await app.StopAsync();
            }
        }

        [Fact]
        public void WithNoServerTheDeadEndOffersARetryThatRestartsTheLauncher()
        {
            var screen = device.Start("https://127.0.0.1:" + TestBank.FreePort() + "/");
            Assert.Contains("screens: LoadingSplashActivity > DeadendActivity", screen);
            Assert.Contains("deadend_header \"Connection Error\"", screen);
            screen = device.Tap("deadend_button");
            Assert.Contains("screens: LoadingSplashActivity > DeadendActivity", screen);
            Assert.Contains("deadend_header \"Connection Error\"", screen);
        }
    }
}
