// Stand-in for the game's content server (CDN): the console program (address from the first argument or GOLF_CONTENT_URL, default http://localhost:7780).
using System;
using System.Threading;

namespace ContentServer
{
    public static class Program
    {
        public const string DefaultUrl = "http://localhost:7780";

        public static int Main(string[] args)
        {
            string url = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GOLF_CONTENT_URL");
            if (string.IsNullOrEmpty(url))
            {
                url = DefaultUrl;
            }

            Server server = new Server(args.Length > 1 ? args[1] : Server.DefaultRoot);
            int port = server.Start(new Uri(url).Port);
            Console.WriteLine("Content server on http://localhost:" + port + " serving " + server.Root);

            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
            stop.WaitOne();
            server.Stop();
            return 0;
        }
    }
}
