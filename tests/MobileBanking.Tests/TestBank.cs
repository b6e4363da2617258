using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using BankServer;
using Microsoft.AspNetCore.Builder;

namespace MobileBanking.Tests
{
    /// <summary>The bank replacement as a test class runs it: the seed's state, on a free port of 127.0.0.1.</summary>
    static class TestBank
    {
        public static Bank Seed() => new Bank(State.Load(Path.Combine(AppContext.BaseDirectory, "seed.json")));

        /// <summary>A port nothing listens on at the moment.</summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>Starts the bank's server on a free port: the running app and its base URL (ending in "/").</summary>
        public static async Task<(WebApplication App, string Url)> Start(Bank bank)
        {
            int port = FreePort();
            var app = BankHost.Build(port, bank);
            await app.StartAsync();
            return (app, "https://127.0.0.1:" + port + "/");
        }
    }
}
