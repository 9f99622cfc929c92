// Stand-in for the game's server: starts the HTTP stand-in on 127.0.0.1 at the port of GAME_SERVER_PORT (default 5080).
using System;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// Start command: `dotnet run --project stubs/GameServer`.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Port used when GAME_SERVER_PORT is not set.
        /// </summary>
        public const int kDefaultPort = 5080;

        public static void Main(string[] args)
        {
            int port;
            if (!int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT"), out port))
            {
                port = kDefaultPort;
            }

            GameServerHost host = new GameServerHost(port);
            host.Start();
            Console.WriteLine("Game server stand-in listening on " + host.Url);

            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            stop.WaitOne();
            host.Stop();
        }
    }
}
