// Stand-in for the messenger's servers: starts the loopback server and waits.
using System;
using System.Threading;

namespace ZaldatoServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 1 && args[0] == "--port" ? int.Parse(args[1]) : 18080;
            using (var server = new StandInServer(port).Start())
            {
                Console.WriteLine("Zaldato server stand-in listening on " + server.BaseUrl);
                var stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                stop.Wait();
            }
        }
    }
}
