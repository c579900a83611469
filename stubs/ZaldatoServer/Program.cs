// Stand-in for the messenger's servers: starts the loopback server, with the client settings of
// client-settings.json beside it ({"key": "value"}), and waits.
using System;
using System.IO;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace ZaldatoServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 1 && args[0] == "--port" ? int.Parse(args[1]) : 18080;
            using (var server = new StandInServer(port).Start())
            {
                foreach (var setting in JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "client-settings.json"))).Properties())
                    server.ClientSettings.Values[setting.Name] = (string)setting.Value;
                Console.WriteLine("Zaldato server stand-in listening on " + server.BaseUrl);
                var stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                stop.Wait();
            }
        }
    }
}
