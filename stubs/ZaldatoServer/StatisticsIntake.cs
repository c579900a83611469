// Stand-in for the statistics intake: keeps every report it receives and lists them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace ZaldatoServer
{
    public class StatisticsIntake
    {
        private readonly List<JObject> reports = new List<JObject>();

        /// <summary>Reports received so far, oldest first.</summary>
        public List<JObject> Reports
        {
            get { lock (reports) return reports.ToList(); }
        }

        internal void Register(StandInServer server)
        {
            // A batch is {"events":[{"event":id,"fields":{...}}, ...]}; a base event is
            // {"uri":n,"msg":base64} instead.
            server.Route("POST", "/stat/upload", (request, body) =>
            {
                var batch = JObject.Parse(Encoding.UTF8.GetString(body));
                var events = batch["events"] as JArray ?? new JArray();
                lock (reports)
                {
                    foreach (JObject item in events.OfType<JObject>())
                    {
                        item["received"] = DateTime.UtcNow.ToString("o");
                        reports.Add(item);
                    }
                }
                return new JObject { ["code"] = 200, ["count"] = events.Count };
            });
            server.Route("GET", "/stat/list", (request, body) =>
            {
                lock (reports) return new JArray(reports);
            });
        }
    }
}
