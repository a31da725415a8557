// Stand-in for the marketplace service (not the real one, which cannot be had here): run it with
// the port as its only argument; it listens on 127.0.0.1 until it is stopped.
using System;
using System.Threading;

namespace MarketService
{
    class Program
    {
        static void Main(string[] args)
        {
            MarketServer server = new MarketServer(int.Parse(args[0]));
            server.Start();
            Console.WriteLine("MarketService stand-in on http://127.0.0.1:{0}/", args[0]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
