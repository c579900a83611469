using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Zaldato.CommonLog;
using Zaldato.DataCommon;
using Zaldato.DataModel.NetModel;
using Zaldato.ZalteLio.Attributes;
using Zaldato.ZalteLio.Modules;
using Zaldato.ZalteLio.Workers;

namespace Zaldato.ZalteLio
{
    /// <summary>
    /// Statistics: reports are turned into {"event", "fields"} items (base events into {"uri",
    /// "msg"}), queued and uploaded in batches to http://{backend_host_name}/stat/upload, at once
    /// when immediately. A failed batch stays queued for the next upload.
    /// </summary>
    public class ZalteLioManager : BaseManager<ZalteLioManager>
    {
        private const string UploadPath = "/stat/upload";

        private const int FlushIntervalMilliseconds = 30000;
        private const int MaxBatchCount = 50;
        private const int UploadTimeoutMilliseconds = 15000;

        /// <summary>
        /// Event id of the HTTP quality buckets of the uploads.
        /// </summary>
        internal const string HttpQualityEventId = "http_quality";

        private readonly object sync = new object();
        private readonly List<JObject> pending = new List<JObject>();
        private readonly object uploadLock = new object();
        private readonly Timer flushTimer;
        private readonly HttpQualityCollector qualityCollector = new HttpQualityCollector();
        private readonly IStatisticQualityMonitor qualityMonitor;
        private readonly StatisticHostResolver hostResolver = new StatisticHostResolver();

        private ZalteLioManager()
        {
            qualityMonitor = new HttpQualityMonitor(url =>
                (IStatisticQualityRequest)qualityCollector.TryCreateRequest(url) ?? NullStatisticQualityRequest.Instance);
            qualityCollector.SetReporter(bucket => ReadyReport(HttpQualityEventId,
                bucket.Properties().ToDictionary(p => p.Name, p => StatisticReader.GetLabel(((JValue)p.Value).Value ?? "")), false));
            flushTimer = new Timer(_ => Upload(), null, FlushIntervalMilliseconds, FlushIntervalMilliseconds);
        }

        public void ReadyReport(BaseModule module)
        {
            ReadyReport(module, false);
        }

        public void ReadyReport(BaseModule module, bool immediately)
        {
            if (module == null) return;
            try
            {
                var fields = StatisticReader.GetFields(module);
                Enqueue(new JObject
                {
                    ["event"] = StatisticReader.GetEventId(module.GetType()),
                    ["fields"] = JObject.FromObject(fields)
                }, immediately);
            }
            catch (Exception ex)
            {
                LogHelper.Error("[ZensalioStat] Report " + module.GetType().Name + " failed", ex);
            }
        }

        public void ReadyReport(string eventId, Dictionary<string, string> data, bool immediately)
        {
            Enqueue(new JObject
            {
                ["event"] = eventId,
                ["fields"] = JObject.FromObject(data ?? new Dictionary<string, string>())
            }, immediately);
        }

        public void ReadyReport(int uri, byte[] msg, bool immediately)
        {
            Enqueue(new JObject { ["uri"] = uri, ["msg"] = Convert.ToBase64String(msg ?? new byte[0]) }, immediately);
        }

        /// <summary>
        /// The worker of type T, started.
        /// </summary>
        public T GetWorker<T>() where T : BaseWorker<T>
        {
            T worker = BaseWorker<T>.Instance;
            worker.Start();
            return worker;
        }

        /// <summary>
        /// The statistics host replacements of a DNS response (its DomainMap).
        /// </summary>
        public void UpdateDnsResponse(ZaldatoDnsResponse response)
        {
            hostResolver.Update(response);
        }

        /// <summary>
        /// The HTTP quality monitor of the uploads is switched on with this A/B config.
        /// </summary>
        public void UpdateHttpQualityMonitorConfig(string configJson)
        {
            qualityCollector.UpdateConfig(true, configJson);
        }

        /// <summary>
        /// AppServiveTimeWorker's handler: the app came to the foreground or left it.
        /// </summary>
        internal void HandleAppServiceTime(bool active, TimeSpan duration)
        {
            qualityCollector.SetForeground(active);
            if (active) GetWorker<OneMinuteMutualWorker>();
            else BaseWorker<OneMinuteMutualWorker>.Instance.Stop();
        }

        private void Enqueue(JObject item, bool immediately)
        {
            bool upload;
            lock (sync)
            {
                pending.Add(item);
                upload = immediately || pending.Count >= MaxBatchCount;
            }
            if (upload) Task.Run(() => Upload());
        }

        /// <summary>
        /// Sends everything queued as one batch; one upload runs at a time.
        /// </summary>
        private void Upload()
        {
            lock (uploadLock)
            {
                List<JObject> batch;
                lock (sync)
                {
                    if (pending.Count == 0) return;
                    batch = pending.ToList();
                    pending.Clear();
                }
                if (!Send(new JObject { ["events"] = new JArray(batch) }))
                {
                    lock (sync) pending.InsertRange(0, batch);
                }
            }
        }

        private bool Send(JObject body)
        {
            try
            {
                var originalUri = new Uri("http://" + ApplicationSettings.Instance.BackendHostName + UploadPath);
                var quality = qualityMonitor.StartRequest(originalUri.OriginalString);
                quality.MarkOriginalUri(originalUri);
                var uri = hostResolver.ResolveUri(originalUri);
                quality.MarkResolvedUri(uri);
                try
                {
                    var request = (HttpWebRequest)WebRequest.Create(uri);
                    request.Method = "POST";
                    request.ContentType = "application/json";
                    request.Timeout = UploadTimeoutMilliseconds;
                    var bytes = Encoding.UTF8.GetBytes(body.ToString(Formatting.None));
                    using (Stream stream = request.GetRequestStream())
                        stream.Write(bytes, 0, bytes.Length);
                    using (var response = (HttpWebResponse)request.GetResponse())
                    {
                        quality.Record(response.StatusCode, null);
                        return true;
                    }
                }
                catch (WebException ex) when (ex.Response is HttpWebResponse response)
                {
                    quality.Record(response.StatusCode, null);
                    LogHelper.Warn("[ZensalioStat] Upload refused: " + (int)response.StatusCode);
                    response.Dispose();
                }
                catch (Exception ex)
                {
                    quality.Record(null, ex);
                    LogHelper.Warn("[ZensalioStat] Upload failed: " + ex.Message);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("[ZensalioStat] Upload failed", ex);
            }
            return false;
        }
    }
}
