// Stand-in for the game's server: the console program (port from the first argument or GOLF_SERVER_PORT, default 7777).
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string portText = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GOLF_SERVER_PORT");
            int port;
            if (!int.TryParse(portText, out port))
            {
                port = 7777;
            }

            Server server = new Server();
            int bound = server.Start(port);
            Console.WriteLine("Game server on localhost:" + bound + " (TLS TCP and UDP); certificate " + server.CertificatePath);

            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
            stop.WaitOne();
            server.Stop();
            return 0;
        }
    }
}
