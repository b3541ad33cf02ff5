// Stand-in for the licence server (outside code that can't be had): the command line that runs it.
using System;
using System.Threading;

namespace LicenseServer
{
    public static class Program
    {
        /// <summary>
        /// LicenseServer.exe PORT: serves on 127.0.0.1:PORT until Ctrl+C.
        /// </summary>
        public static int Main(string[] args)
        {
            int port;
            if (args.Length != 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: LicenseServer PORT");
                return 2;
            }

            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            using (var server = new Server(port))
            {
                server.Start();
                Console.WriteLine("licence server stand-in listening on 127.0.0.1:" + server.Port);
                stop.WaitOne();
            }
            return 0;
        }
    }
}
