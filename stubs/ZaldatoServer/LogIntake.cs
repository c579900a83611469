// Stand-in for the log intake: keeps each uploaded log archive (a zip) with who sent it and why.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ZaldatoServer
{
    public class LogIntake
    {
        private readonly List<(JObject info, byte[] zip)> uploads = new List<(JObject, byte[])>();

        /// <summary>Archives received so far, oldest first.</summary>
        public List<(JObject info, byte[] zip)> Uploads
        {
            get { lock (uploads) return uploads.ToList(); }
        }

        internal void Register(StandInServer server)
        {
            server.Route("POST", "/log/upload", (request, body) =>
            {
                var info = new JObject
                {
                    ["uid"] = request.QueryString["uid"],
                    ["source"] = request.QueryString["source"],
                    ["size"] = body.Length,
                    ["received"] = DateTime.UtcNow.ToString("o")
                };
                lock (uploads) uploads.Add((info, body));
                return new JObject { ["code"] = 0 };
            });
            server.Route("GET", "/log/list", (request, body) =>
            {
                lock (uploads) return new JArray(uploads.Select(u => u.info));
            });
        }
    }
}
