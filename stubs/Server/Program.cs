// Stand-in for the product's web API server (not the real service): answers the client's Api/... posts
// on 127.0.0.1 from an in-memory store that only what clients send fills.
using System;
using System.Threading;

namespace LanvafenServer
{
    public static class Program
    {
        /// <summary>
        /// Usage: LanvafenServer [port]  (default 5080). Runs until Ctrl+C or until standard input closes
        /// when started with --stdin.
        /// </summary>
        public static int Main(string[] args)
        {
            int port = 5080;
            if (args.Length > 0 && !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: LanvafenServer [port] [--stdin]");
                return 2;
            }
            var server = new ApiServer(port, Console.Out);
            server.Start();
            Console.WriteLine("listening on " + server.BaseUrl);
            Console.Out.Flush();

            var quit = new ManualResetEventSlim(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
            if (Array.IndexOf(args, "--stdin") >= 0)
            {
                // Lets a parent process stop the server by closing its input.
                new Thread(() => { while (Console.In.ReadLine() != null) { } quit.Set(); }) { IsBackground = true }.Start();
            }
            quit.Wait();
            server.Stop();
            return 0;
        }
    }
}
