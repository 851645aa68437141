// Stand-in of the game's ranking server: the console start of Server.
// Usage: RankingServer [port]; or env RANKING_SERVER_PORT (default 12001).
using System;
using System.Threading;

namespace RankingServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string stPort = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("RANKING_SERVER_PORT");
            Server.Log = Console.Out;
            int iPort = Server.Start(string.IsNullOrEmpty(stPort) ? Server.DefaultPort : int.Parse(stPort));
            Console.WriteLine("ranking server stand-in on udp 127.0.0.1:" + iPort + " (set RANKING_SERVER_HOST=127.0.0.1)");
            ManualResetEvent kQuit = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; kQuit.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => kQuit.Set();
            kQuit.WaitOne();
            Server.Stop();
        }
    }
}
