using MarketService;
using System;
using System.Diagnostics;
using System.Threading;
using TelroRex;
using TelroRex.Entity;
using Xunit;

// EvsanoSession is one static session for the process, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BackEnd.Tests
{
    /// <summary>
    /// Starts a fresh stand-in (stubs/MarketService, state from its MarketData.json) for each test
    /// on the port of evsanoAPIDomain in App.config, and stops it afterwards.
    /// </summary>
    public abstract class ServiceTest : IDisposable
    {
        protected const string SellerSteamId = "76561198000000001";

        protected readonly MarketServer server = new MarketServer(new Uri(Global.evsanoAPIDomain).Port);

        protected readonly EvsanoAPI api = new EvsanoAPI();

        protected ServiceTest()
        {
            server.Start();
        }

        public void Dispose()
        {
            server.Stop();
        }

        /// <summary>
        /// Logs the seller in and fills the session as MainWindow does.
        /// </summary>
        protected void LogIn()
        {
            EvsanoLoginResult result = api.loginEvsano("seller01", "Passw0rd!", "M-CODE");
            EvsanoSession.setEvsanoSession(result.steam_uid, "seller01", result.persona_name, result.token);
        }

        protected static T WaitFor<T>(Func<T> read, Func<T, bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            T value = read();
            while (!done(value) && watch.Elapsed < TimeSpan.FromSeconds(20))
            {
                Thread.Sleep(100);
                value = read();
            }
            Assert.True(done(value), "timed out");
            return value;
        }
    }
}
