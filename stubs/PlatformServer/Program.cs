// Stand-in of the GardeVio platform's web API: the console start of Server.
// Usage: PlatformServer [port] [appSecret]; or env PLATFORM_SERVER_PORT (default 8080) and PLATFORM_APP_SECRET.
using System;
using System.Threading;

namespace PlatformServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string stPort = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("PLATFORM_SERVER_PORT");
            string stSecret = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("PLATFORM_APP_SECRET");
            if (!string.IsNullOrEmpty(stSecret)) Server.SetSecret(null, stSecret);
            Server.Log = Console.Out;
            int iPort = Server.Start(string.IsNullOrEmpty(stPort) ? 8080 : int.Parse(stPort));
            Console.WriteLine("GardeVio platform server stand-in on http://127.0.0.1:" + iPort + "/ (set GAME_SERVER_HOST=127.0.0.1:" + iPort + ")");
            ManualResetEvent kQuit = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; kQuit.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => kQuit.Set();
            kQuit.WaitOne();
            Server.Stop();
        }
    }
}
