/*
 * Aggregates per-request HTTP quality statistics into keyed buckets and periodically hands each
 * bucket as a JSON object to a reporter callback. The collector creates a request object only
 * while monitoring is active and the network is available. Each request times itself from creation
 * and, on Record, passes its status code or exception back to the collector. The collector groups
 * records by a dimension key. It flushes on a timer, on bucket size or bucket count limits, on a
 * move to background and on network recovery, and a generation counter makes it ignore requests
 * and timers from an earlier activation.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using Zaldato.CommonHelper;
using Zaldato.CommonLog;
using Zaldato.DataCommon;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Zaldato.ZalteLio
{
    /// <summary>
    /// Adapts a delegate to the monitor interface; StartRequest forwards the URL to the delegate
    /// given at construction, which must not be null.
    /// </summary>
    internal sealed class HttpQualityMonitor : IStatisticQualityMonitor
    {
        private readonly Func<string, IStatisticQualityRequest> startRequest;

        internal HttpQualityMonitor(Func<string, IStatisticQualityRequest> startRequest)
        {
            this.startRequest = startRequest ?? throw new ArgumentNullException(nameof(startRequest));
        }

        public IStatisticQualityRequest StartRequest(string originalUrl)
        {
            return startRequest(originalUrl);
        }
    }

    /// <summary>
    /// Singleton request whose three methods do nothing, so marking and recording through it leaves
    /// no trace.
    /// </summary>
    internal sealed class NullStatisticQualityRequest : IStatisticQualityRequest
    {
        internal static readonly NullStatisticQualityRequest Instance = new NullStatisticQualityRequest();

        public void MarkOriginalUri(Uri originalUri)
        {
        }

        public void MarkResolvedUri(Uri resolvedUri)
        {
        }

        public void Record(HttpStatusCode? statusCode, Exception exception)
        {
        }
    }

    /// <summary>
    /// One tracked HTTP request. The stopwatch starts at construction, so the elapsed time recorded
    /// later covers everything from creation to Record. Generation ties the request to the
    /// collector activation it was created in.
    /// </summary>
    internal sealed class HttpQualityRequest : IStatisticQualityRequest
    {
        internal readonly string OriginalUrl;
        internal readonly string Uid;
        internal readonly HttpQualityCollector Collector;
        internal readonly long Generation;
        internal readonly Stopwatch Watch;

        internal Uri OriginalUri { get; private set; }

        internal Uri FinalUri { get; private set; }

        internal HttpQualityRequest(HttpQualityCollector collector, string originalUrl, long generation)
        {
            Collector = collector;
            // A null URL is stored as empty so it can serve as a fallback domain dimension without
            // further null checks.
            OriginalUrl = originalUrl ?? "";
            Generation = generation;
            Watch = Stopwatch.StartNew();
            // The user id is captured once per request and becomes a bucket dimension; null
            // becomes an empty string.
            Uid = ZALDATO.Instance.User.Uid ?? "";
        }

        public void MarkOriginalUri(Uri originalUri)
        {
            OriginalUri = originalUri;
        }

        public void MarkResolvedUri(Uri resolvedUri)
        {
            FinalUri = resolvedUri;
        }

        /// <summary>
        /// Forwards to the owning collector, which drops the call if this request's generation is
        /// no longer current.
        /// </summary>
        public void Record(HttpStatusCode? statusCode, Exception exception)
        {
            Collector.Record(this, statusCode, exception);
        }
    }

    /// <summary>
    /// Settings for sampling and reporting; the initial values are the defaults for any key the
    /// JSON omits.
    /// </summary>
    internal sealed class HttpQualityConfig
    {
        internal bool Enabled;
        internal double SampleRate = 100d;
        internal int SendIntervalMilliseconds = 300000;
        internal int MaxSendCount = 127;
        internal bool BackgroundSendEnabled = true;

        /// <summary>
        /// Returns defaults with Enabled false when disabled, without reading the JSON. Otherwise
        /// it reads four optional keys. If parsing or a conversion throws, fields assigned before
        /// the failure keep their new values and the rest keep defaults. The enabled result is then
        /// clamped: sample_rate 150 becomes 100, send_interval 500 becomes 1000, max_send_count 0
        /// becomes 1 and 500 becomes 127.
        /// </summary>
        internal static HttpQualityConfig Parse(bool enabled, string json)
        {
            var config = new HttpQualityConfig { Enabled = enabled };
            if (!enabled) return config;
            try
            {
                var value = string.IsNullOrWhiteSpace(json) ? null : JObject.Parse(json);
                if (value != null)
                {
                    config.SampleRate = value.Value<double?>("sample_rate") ?? config.SampleRate;
                    config.SendIntervalMilliseconds = value.Value<int?>("send_interval") ?? config.SendIntervalMilliseconds;
                    config.MaxSendCount = value.Value<int?>("max_send_count") ?? config.MaxSendCount;
                    config.BackgroundSendEnabled = value.Value<bool?>("background_send_enable") ?? config.BackgroundSendEnabled;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Warn("[ZensalioStat] Invalid HTTP quality config: " + ex.Message);
            }
            // NaN would pass through the Min/Max clamp below unchanged, so non-finite rates fall
            // back to 100.
            if (double.IsNaN(config.SampleRate) || double.IsInfinity(config.SampleRate))
                config.SampleRate = 100d;
            config.SampleRate = Math.Max(0d, Math.Min(100d, config.SampleRate));
            config.SendIntervalMilliseconds = Math.Max(1000, config.SendIntervalMilliseconds);
            config.MaxSendCount = Math.Max(1, Math.Min(127, config.MaxSendCount));
            return config;
        }
    }

    /// <summary>
    /// Holds the aggregated buckets and the activation state. active is volatile so hot paths can
    /// bail out before taking the lock, then recheck under it. generation increments on each switch
    /// between active and inactive. Requests and the flush timer remember the value they were
    /// created with and are ignored once it moves on.
    /// </summary>
    internal sealed class HttpQualityCollector
    {
        /// <summary>
        /// Holding this many distinct buckets triggers a flush from Record.
        /// </summary>
        private const int MaxBucketCount = 20;

        private readonly object sync = new object();
        private readonly Dictionary<string, HttpQualityBucket> buckets = new Dictionary<string, HttpQualityBucket>();
        /// <summary>
        /// Starts as a disabled default so config is never null before the first UpdateConfig.
        /// </summary>
        private HttpQualityConfig config = HttpQualityConfig.Parse(false, null);
        private Timer flushTimer;
        private Action<JObject> reporter;
        private string cachedWinNet;
        private bool hasCachedWinNet;
        private bool isForeground;
        private bool isNetworkAvailable;
        private volatile bool active;
        private long generation;

        /// <summary>
        /// Returns null when inactive or when the network was last reported unavailable, so callers
        /// must handle null. The request carries the current generation.
        /// </summary>
        internal HttpQualityRequest TryCreateRequest(string originalUrl)
        {
            if (!active) return null;
            lock (sync)
            {
                return active && isNetworkAvailable ? new HttpQualityRequest(this, originalUrl, generation) : null;
            }
        }

        /// <summary>
        /// A null original URI yields a null URL string, which the request stores as empty.
        /// </summary>
        internal HttpQualityRequest TryCreateRequest(Uri originalUri, Uri finalUri)
        {
            var request = TryCreateRequest(originalUri == null ? null : originalUri.OriginalString);
            request?.MarkOriginalUri(originalUri);
            request?.MarkResolvedUri(finalUri);
            return request;
        }

        internal void SetReporter(Action<JObject> reporter)
        {
            lock (sync) { this.reporter = reporter; }
        }

        /// <summary>
        /// Flushes only on a move from foreground to background while active. It passes
        /// allowBackgroundSend so pending data is sent even when background sending is off.
        /// isForeground starts false, so a first call with false does not flush.
        /// </summary>
        internal void SetForeground(bool foreground)
        {
            bool movedToBackground;
            lock (sync)
            {
                movedToBackground = active && !foreground && isForeground;
                isForeground = foreground;
            }
            if (movedToBackground) Flush(true);
        }

        /// <summary>
        /// Sampling is derived from the device id and the rate, so repeated updates with the same
        /// rate give the same answer. Deactivating clears pending buckets, disposes the timer and
        /// unsubscribes both network events. Those handlers are attached and detached together with
        /// the timer. Activating creates the timer once; later updates only change its due time and
        /// period.
        /// </summary>
        internal void UpdateConfig(bool enabled, string configJson)
        {
            var newConfig = HttpQualityConfig.Parse(enabled, configJson);
            lock (sync)
            {
                bool shouldActivate = newConfig.Enabled && ShouldSample(newConfig.SampleRate);
                // Only a change of active state bumps the generation. A config change while
                // staying active keeps pending requests and the running timer valid.
                if (active != shouldActivate) generation++;
                config = newConfig;
                active = shouldActivate;
                if (!active)
                {
                    buckets.Clear();
                    isNetworkAvailable = false;
                    if (flushTimer != null)
                    {
                        flushTimer.Dispose();
                        flushTimer = null;
                        NetworkChange.NetworkAddressChanged -= OnNetworkAddressChanged;
                        NetworkChange.NetworkAvailabilityChanged -= OnNetworkAvailabilityChanged;
                    }
                    cachedWinNet = null;
                    hasCachedWinNet = false;
                    return;
                }
                if (flushTimer == null)
                {
                    // Availability is read once here and afterwards kept current by the
                    // availability event.
                    isNetworkAvailable = NetworkInterface.GetIsNetworkAvailable();
                    // The timer captures this activation's generation. It is disposed on
                    // deactivation and recreated on the next activation, so a callback that runs
                    // after the generation has moved on does not flush.
                    var timerGeneration = generation;
                    // Created without a schedule; the Change call below sets both the first due
                    // time and the period to the send interval.
                    flushTimer = new Timer(_ => Flush(expectedGeneration: timerGeneration));
                    NetworkChange.NetworkAddressChanged += OnNetworkAddressChanged;
                    NetworkChange.NetworkAvailabilityChanged += OnNetworkAvailabilityChanged;
                }
                flushTimer.Change(newConfig.SendIntervalMilliseconds, newConfig.SendIntervalMilliseconds);
                LogHelper.Info(string.Format(
                    "[HttpQuality] Config updated enabled={0}, sampleRate={1}, sendIntervalMs={2}, maxSendCount={3}, backgroundSendEnabled={4}",
                    newConfig.Enabled, newConfig.SampleRate, newConfig.SendIntervalMilliseconds, newConfig.MaxSendCount, newConfig.BackgroundSendEnabled));
            }
        }

        /// <summary>
        /// Adds a finished request to its bucket. The record is dropped when the collector is
        /// inactive, the network is unavailable, or the request belongs to another collector or an
        /// older generation. It is also dropped in background when background sending is off. Any
        /// flush runs after the lock is released and is bound to the request's generation.
        /// </summary>
        internal void Record(HttpQualityRequest request, HttpStatusCode? statusCode, Exception exception)
        {
            if (request == null || !active) return;
            bool shouldFlush;
            lock (sync)
            {
                if (!active || !isNetworkAvailable || !ReferenceEquals(request.Collector, this) || request.Generation != generation)
                    return;
                if (!config.BackgroundSendEnabled && !isForeground)
                    return;
                string[] dimensions = BuildDimensions(request, isForeground);
                // The unit separator joins the dimensions into the same key the bucket computes
                // for itself; Flush relies on this when putting a failed bucket back.
                string key = string.Join("\x1F", dimensions);
                HttpQualityBucket bucket;
                bool createdBucket = false;
                if (!buckets.TryGetValue(key, out bucket))
                {
                    bucket = new HttpQualityBucket(dimensions);
                    buckets.Add(key, bucket);
                    createdBucket = true;
                }
                bucket.Record(request.Watch.ElapsedMilliseconds, statusCode, exception);
                // With the default limit of 127, the 127th record in one bucket triggers a flush;
                // holding 20 or more buckets does too.
                shouldFlush = bucket.TotalCount >= config.MaxSendCount || buckets.Count >= MaxBucketCount;
                if (createdBucket)
                    LogHelper.Debug("[HttpQuality] Bucket created domain=" + dimensions[0]
                        + ", originDomain=" + dimensions[1] + ", path=" + dimensions[2]);
            }
            if (shouldFlush) Flush(expectedGeneration: request.Generation);
        }

        /// <summary>
        /// The order of this array must match the indices read by the HttpQualityBucket
        /// constructor. When a URI was not marked, host fields fall back to the original domain,
        /// and path and scheme fall back to empty.
        /// </summary>
        private string[] BuildDimensions(HttpQualityRequest request, bool isForeground)
        {
            return new[]
            {
                request.FinalUri == null ? GetOriginalDomain(request) : request.FinalUri.Host,
                request.OriginalUri == null ? GetOriginalDomain(request) : request.OriginalUri.Host,
                request.FinalUri == null ? "" : request.FinalUri.AbsolutePath,
                request.FinalUri == null ? "" : request.FinalUri.Scheme,
                request.OriginalUri == null ? "" : request.OriginalUri.Scheme,
                GetCachedWinNet(),
                ContactService.GetPhoneCountryCode() ?? "",
                "zaldato_official_pc",
                ApplicationProperties.Instance.Version?.ToString() ?? "",
                ApplicationSettings.Instance.ABSettingFlagsV2 ?? "",
                request.Uid,
                isForeground ? "1" : "0"
            };
        }

        /// <summary>
        /// Prefers the marked original URI's host and otherwise uses the raw URL string as given.
        /// </summary>
        private static string GetOriginalDomain(HttpQualityRequest request)
        {
            return request.OriginalUri == null ? request.OriginalUrl : request.OriginalUri.Host;
        }

        /// <summary>
        /// The network type is computed once and reused until a network event clears the cache; its
        /// only caller runs under the lock.
        /// </summary>
        private string GetCachedWinNet()
        {
            if (!hasCachedWinNet)
            {
                cachedWinNet = Utils.CurrentNetworkType();
                hasCachedWinNet = true;
            }
            return cachedWinNet;
        }

        private void OnNetworkAddressChanged(object sender, EventArgs args)
        {
            InvalidateCachedWinNet();
        }

        /// <summary>
        /// Clears the cached network type and updates availability. A change from unavailable to
        /// available flushes buckets that could not be sent while offline.
        /// </summary>
        private void OnNetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs args)
        {
            InvalidateCachedWinNet();
            UpdateNetworkAvailability(args.IsAvailable);
        }

        private void UpdateNetworkAvailability(bool isAvailable)
        {
            bool recovered;
            lock (sync)
            {
                if (!active) return;
                recovered = isAvailable && !isNetworkAvailable;
                isNetworkAvailable = isAvailable;
            }
            // No expected generation is passed; Flush itself rechecks active and the other
            // conditions.
            if (recovered) Flush();
        }

        private void InvalidateCachedWinNet()
        {
            // Quick unlocked check, repeated under the lock because active can change in between.
            if (!active) return;
            lock (sync)
            {
                if (!active) return;
                cachedWinNet = null;
                hasCachedWinNet = false;
            }
        }

        /// <summary>
        /// Deterministic per-device sampling. A 64-bit FNV-1a hash over the UTF-16 characters of
        /// the device Udid plus a fixed suffix is reduced modulo one million and compared with the
        /// rate times 10,000. A rate of 25 gives a threshold of 250,000, so devices whose remainder
        /// falls below it, about a quarter, are active.
        /// </summary>
        private bool ShouldSample(double sampleRate)
        {
            if (sampleRate >= 100d) return true;
            if (sampleRate <= 0d) return false;
            string sampleKey = ApplicationSettings.Instance.Udid + "|http_quality";
            // unchecked lets the multiplication wrap at 64 bits, as the hash needs.
            unchecked
            {
                ulong hash = 14695981039346656037UL;
                foreach (char value in sampleKey)
                {
                    hash ^= value;
                    hash *= 1099511628211UL;
                }
                return (hash % 1000000UL) < (ulong)(sampleRate * 10000d);
            }
        }

        /// <summary>
        /// Sends each bucket to the reporter and clears the buckets, holding the lock for the whole
        /// run, so the reporter is invoked under the lock. It does nothing when inactive, offline,
        /// without a reporter, with no buckets, or when a given expected generation is stale. It
        /// also does nothing in background with background sending off, unless allowBackgroundSend
        /// is set. A bucket whose send throws is put back for a later flush, and the other buckets
        /// continue.
        /// </summary>
        private void Flush(bool allowBackgroundSend = false, long? expectedGeneration = null)
        {
            lock (sync)
            {
                if (!active || !isNetworkAvailable || reporter == null || buckets.Count == 0
                    || (expectedGeneration.HasValue && expectedGeneration.Value != generation))
                    return;
                if (!allowBackgroundSend && !isForeground && !config.BackgroundSendEnabled)
                    return;
                var flushGeneration = generation;
                var callback = reporter;
                var snapshot = buckets.Values.ToList();
                buckets.Clear();
                foreach (var bucket in snapshot)
                {
                    // With the lock held, these checks can only see a change made by the reporter
                    // re-entering this collector on the same thread; the rest of the snapshot is
                    // then dropped.
                    if (!active || generation != flushGeneration) return;
                    try
                    {
                        callback(bucket.ToJson());
                    }
                    catch (Exception ex)
                    {
                        if (!active || generation != flushGeneration) return;
                        LogHelper.Warn("[ZensalioStat] HTTP quality monitor send failed: " + ex.Message);
                        // The key check avoids a duplicate-key exception if a bucket with the same
                        // key was added again during the send.
                        if (!buckets.ContainsKey(bucket.Key)) buckets.Add(bucket.Key, bucket);
                    }
                }
                if (active && generation == flushGeneration)
                    LogHelper.Debug(string.Format(
                        "[HttpQuality] Flush completed buckets={0}", snapshot.Count));
            }
        }
    }

    /// <summary>
    /// Counters for one combination of dimensions. Replied requests are split into 2xx or not and
    /// into four latency bands, unreplied ones by failure category. Capped per-code and
    /// per-exception detail maps are serialized by ToJson.
    /// </summary>
    internal sealed class HttpQualityBucket
    {
        private const int MaxDetailEntries = 50;
        private const int MaxDetailLength = 512;
        private const int UnknownExceptionCode = 1000;
        private const int DnsExceptionCode = 1001;
        private const int ConnectExceptionCode = 1002;
        private const int SslExceptionCode = 1003;

        internal readonly string Key;
        internal int TotalCount { get { return total; } }
        private readonly string domain, originDomain, path, scheme, originScheme, winNet, country, channel, clientVersion, abflags, uid;
        private readonly bool isForeground;
        private readonly Dictionary<string, int> responseCodes = new Dictionary<string, int>();
        private readonly Dictionary<string, int> exceptions = new Dictionary<string, int>();
        private int total, reply200, replyOthers, totalNoReply;
        private int noReplyDnsError, noReplyConnectError, noReplySslError, noReplyOtherError;
        private int distA, distB, distC, distD;
        private long distASum, distBSum, distCSum, distDSum, totalCost;

        /// <summary>
        /// Reads the dimensions by position in the order BuildDimensions produces them; an array
        /// with fewer than 12 entries throws.
        /// </summary>
        internal HttpQualityBucket(string[] dimensions)
        {
            Key = string.Join("\x1F", dimensions);
            domain = dimensions[0];
            originDomain = dimensions[1];
            path = dimensions[2];
            scheme = dimensions[3];
            originScheme = dimensions[4];
            winNet = dimensions[5];
            country = dimensions[6];
            channel = dimensions[7];
            clientVersion = dimensions[8];
            abflags = dimensions[9];
            uid = dimensions[10];
            isForeground = dimensions[11] == "1";
        }

        /// <summary>
        /// totalCost sums elapsed time for every request, replied or not, while the latency bands
        /// count only replied ones. Any status code counts as a reply, so a 404 goes to replyOthers
        /// and a 204 to reply200. Only a null status code counts as no reply, and the exception,
        /// even a null one, is then classified.
        /// </summary>
        internal void Record(long elapsedMilliseconds, HttpStatusCode? statusCode, Exception exception)
        {
            total++;
            totalCost += Math.Max(0L, elapsedMilliseconds);
            if (statusCode.HasValue)
            {
                int code = (int)statusCode.Value;
                AddCount(responseCodes, code.ToString(CultureInfo.InvariantCulture));
                if (code >= 200 && code < 300) reply200++; else replyOthers++;
                AddDuration(elapsedMilliseconds);
                return;
            }
            totalNoReply++;
            int exceptionCode = AddNoReplyCategory(exception);
            AddCount(exceptions, FormatException(exceptionCode, exception));
        }

        /// <summary>
        /// Only WebException statuses are told apart; any other exception, including null, counts
        /// as other with code 1000. Timeouts are counted with connect failures.
        /// </summary>
        private int AddNoReplyCategory(Exception exception)
        {
            WebException webException = exception as WebException;
            if (webException == null)
            {
                noReplyOtherError++;
                return UnknownExceptionCode;
            }
            switch (webException.Status)
            {
                case WebExceptionStatus.NameResolutionFailure:
                    noReplyDnsError++;
                    return DnsExceptionCode;
                case WebExceptionStatus.ConnectFailure:
                case WebExceptionStatus.Timeout:
                    noReplyConnectError++;
                    return ConnectExceptionCode;
                case WebExceptionStatus.TrustFailure:
                case WebExceptionStatus.SecureChannelFailure:
                    noReplySslError++;
                    return SslExceptionCode;
                default:
                    noReplyOtherError++;
                    return UnknownExceptionCode;
            }
        }

        /// <summary>
        /// Bands include their upper bound: 200 ms goes to A, 350 ms to B, 2000 ms to C and 2001 ms
        /// to D.
        /// </summary>
        private void AddDuration(long elapsedMilliseconds)
        {
            if (elapsedMilliseconds <= 200L) { distA++; distASum += elapsedMilliseconds; }
            else if (elapsedMilliseconds <= 500L) { distB++; distBSum += elapsedMilliseconds; }
            else if (elapsedMilliseconds <= 2000L) { distC++; distCSum += elapsedMilliseconds; }
            else { distD++; distDSum += elapsedMilliseconds; }
        }

        /// <summary>
        /// Builds keys of code, underscore, type name, colon and message, or code and unknown for a
        /// null exception. The result is cut to 512 characters so long messages cannot make
        /// oversized keys.
        /// </summary>
        private static string FormatException(int exceptionCode, Exception exception)
        {
            string value = exception == null ? "unknown"
                : exception.GetType().Name + ":" + exception.Message;
            string formatted = exceptionCode.ToString(CultureInfo.InvariantCulture) + "_" + value;
            return formatted.Length <= MaxDetailLength ? formatted : formatted.Substring(0, MaxDetailLength);
        }

        /// <summary>
        /// Once 50 distinct keys exist, new keys are dropped but existing ones keep counting, so
        /// the detail totals can be lower than the matching counters.
        /// </summary>
        private static void AddCount(Dictionary<string, int> counts, string key)
        {
            if (counts.Count >= MaxDetailEntries && !counts.ContainsKey(key)) return;
            int current;
            counts.TryGetValue(key, out current);
            counts[key] = current + 1;
        }

        /// <summary>
        /// The two detail maps are embedded as compact JSON strings rather than nested objects.
        /// </summary>
        internal JObject ToJson()
        {
            return new JObject
            {
                ["type"] = 0,
                ["domain"] = domain,
                ["origin_domain"] = originDomain,
                ["path"] = path,
                ["scheme"] = scheme,
                ["origin_scheme"] = originScheme,
                ["os"] = 4,
                ["net"] = 0,
                ["win_net"] = winNet,
                ["is_foreground"] = isForeground,
                ["country"] = country,
                ["channel"] = channel,
                ["client_version"] = clientVersion,
                ["abflags"] = abflags,
                ["uid"] = uid,
                ["c_reply_200"] = reply200,
                ["c_total_noreply"] = totalNoReply,
                ["c_reply_others"] = replyOthers,
                ["c_total"] = total,
                ["c_distA"] = distA,
                ["c_distB"] = distB,
                ["c_distC"] = distC,
                ["c_distD"] = distD,
                ["avg_distA"] = Average(distASum, distA),
                ["avg_distB"] = Average(distBSum, distB),
                ["avg_distC"] = Average(distCSum, distC),
                ["avg_distD"] = Average(distDSum, distD),
                ["c_noreply_dns_err"] = noReplyDnsError,
                ["c_noreply_conn_err"] = noReplyConnectError,
                ["c_noreply_ssl_err"] = noReplySslError,
                ["c_noreply_other_err"] = noReplyOtherError,
                ["total_cost"] = totalCost,
                ["rescode_detail"] = JObject.FromObject(responseCodes).ToString(Formatting.None),
                ["exception_detail"] = JObject.FromObject(exceptions).ToString(Formatting.None)
            };
        }

        /// <summary>
        /// Integer average truncated toward zero, e.g. 701 ms over 2 requests gives 350; an empty
        /// band gives 0.
        /// </summary>
        private static long Average(long sum, int count)
        {
            return count == 0 ? 0L : sum / count;
        }
    }
}
