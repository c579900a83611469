// Stand-in for the messenger's servers, which can't be had: a loopback HTTP server with an
// in-memory store. Each concern registers its routes here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace ZaldatoServer
{
    public class StandInServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, Func<HttpListenerRequest, byte[], Task<JToken>>> routes =
            new Dictionary<string, Func<HttpListenerRequest, byte[], Task<JToken>>>(StringComparer.OrdinalIgnoreCase);

        public int Port { get; }
        public string BaseUrl => "http://127.0.0.1:" + Port + "/";
        public StatisticsIntake Statistics { get; } = new StatisticsIntake();
        public Connection Connection { get; } = new Connection();
        public Accounts Accounts { get; } = new Accounts();
        public LogIntake Logs { get; } = new LogIntake();
        public FileStore Files { get; } = new FileStore();
        public ClientSettings ClientSettings { get; } = new ClientSettings();
        public Contacts Contacts { get; } = new Contacts();
        public Chats Chats { get; } = new Chats();
        public Messages Messages { get; } = new Messages();
        public Groups Groups { get; } = new Groups();
        public Calls Calls { get; } = new Calls();
        public Stories Stories { get; } = new Stories();
        public Stickers Stickers { get; } = new Stickers();
        public PhotoStreams PhotoStreams { get; } = new PhotoStreams();

        /// <summary>Port 0 takes a free loopback port.</summary>
        public StandInServer(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            listener.Prefixes.Add(BaseUrl);
            Statistics.Register(this);
            Connection.Register(this);
            Accounts.Register(this);
            Logs.Register(this);
            Files.Register(this);
            ClientSettings.Register(this);
            Contacts.Register(this);
            Chats.Register(this);
            Messages.Register(this);
            Groups.Register(this);
            Calls.Register(this);
            Stories.Register(this);
            Stickers.Register(this);
            PhotoStreams.Register(this);
        }

        /// <summary>Routes "METHOD /path" to a handler whose JSON result is the reply body.</summary>
        public void Route(string method, string path, Func<HttpListenerRequest, byte[], Task<JToken>> handler)
        {
            routes[method + " " + path] = handler;
        }

        public void Route(string method, string path, Func<HttpListenerRequest, byte[], JToken> handler)
        {
            routes[method + " " + path] = (request, body) => Task.FromResult(handler(request, body));
        }

        public StandInServer Start()
        {
            listener.Start();
            Task.Run(AcceptLoop);
            return this;
        }

        private async Task AcceptLoop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Serve(context));
            }
        }

        private async Task Serve(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                byte[] body;
                using (var buffer = new MemoryStream())
                {
                    await context.Request.InputStream.CopyToAsync(buffer);
                    body = buffer.ToArray();
                }
                // A path without its own route goes to the route of its folder ("GET /photo/").
                string path = context.Request.Url.AbsolutePath;
                if (!routes.TryGetValue(context.Request.HttpMethod + " " + path, out var handler)
                    && !routes.TryGetValue(context.Request.HttpMethod + " " + path.Substring(0, path.LastIndexOf('/') + 1), out handler))
                {
                    response.StatusCode = 404;
                    return;
                }
                JToken reply = await handler(context.Request, body);
                if (reply != null)
                {
                    // A bytes value (a stored file) goes out raw.
                    var bytes = reply.Type == JTokenType.Bytes ? (byte[])reply : Encoding.UTF8.GetBytes(reply.ToString(Newtonsoft.Json.Formatting.None));
                    response.ContentType = reply.Type == JTokenType.Bytes ? "application/octet-stream" : "application/json";
                    response.ContentLength64 = bytes.Length;
                    await response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
                }
            }
            catch (KeyNotFoundException)
            {
                response.StatusCode = 404;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                response.StatusCode = 500;
            }
            finally
            {
                try { response.Close(); } catch (Exception) { }
            }
        }

        public void Dispose()
        {
            if (listener.IsListening) listener.Stop();
            listener.Close();
        }
    }
}
