// Stand-in for the absent native Nerv file-transfer engine behind cppcli_titancpp: tasks upload to
// and download from the server stand-in's file store over HTTP (routes nerv/upload, nerv/file,
// nerv/batch, nerv/cover), calling the task callbacks on a worker thread as the engine did.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace cppcli_titancpp
{
    public enum NervContentType : int
    {
        Other = 0,
        File = 1,
        Jpeg = 2,
        Mp4 = 3,
        Voice = 4,
    }

    /// <summary>Result of a finished transfer: NERV_RET_OK, or the engine's error code.</summary>
    public enum NervRetCode : int
    {
        NERV_RET_OK = 0,
    }

    public enum NervCompleteCallbackType : int
    {
        NERV_COMPLETE_CALLBACK_TYPE_COMPLETED = 0,
        NERV_COMPLETE_CALLBACK_TYPE_ERROR = 1,
    }

    public enum NervTransferState : int
    {
        NERV_TRANSFER_STATE_UPLOAD_FAIL = 1,
    }

    /// <summary>
    /// How a transfer ended, as its completion callback reports it. The stand-in gives no
    /// TransferDetail.
    /// </summary>
    public class NervData
    {
        public NervRetCode RetCode { get; set; }
        public NervCompleteCallbackType CompleteCallbackType { get; set; }
        public NervTransferDetail TransferDetail { get; set; }
    }

    public class NervTransferDetail
    {
        public NervTransfer Transfer { get; set; }
    }

    public class NervTransfer
    {
        public NervTransferState State { get; set; }
    }

    /// <summary>
    /// Engine settings. The stand-in uses only the file server's host:port (loopback by default);
    /// the switches, cache limits and LBS endpoints configure native parts it does not rebuild.
    /// </summary>
    public class NervConfig
    {
        internal string ServerHost { get; }

        public NervConfig(sbyte logLevel, bool option1, bool option2, int option3, bool option4, bool option5,
            string cachePath, long diskCacheLimit, long ramCacheLimit, long diskCacheMinTime, bool option6,
            NervLbsConfig lbsConfig, string serverHost = null)
        {
            ServerHost = string.IsNullOrEmpty(serverHost) ? "127.0.0.1:18080" : serverHost;
        }
    }

    /// <summary>Builds a download, upload or batch upload request; every type moves the same way.</summary>
    public class NervRequestBuilder
    {
        private readonly NervRequestImpl request = new NervRequestImpl();

        public static NervRequestBuilder Create()
        {
            return new NervRequestBuilder();
        }

        public NervRequestBuilder UploadEx(NervUploadType type)
        {
            request.UploadType = type;
            return this;
        }

        public NervRequestBuilder DownloadEx(NervDownloadType type)
        {
            request.UploadType = null;
            return this;
        }

        public NervRequestBuilder UploadBatch(string taskId, int contentType, Dictionary<NervBatchUploadTaskExtInfoKey, string> extInfo)
        {
            request.UploadType = NervUploadType.BATCH;
            request.TaskId = taskId;
            request.ContentType = contentType;
            request.ExtInfo = extInfo;
            return this;
        }

        public NervRequestBuilder AddSubtask(string key, string filePath, int subtaskType, Dictionary<int, string> extInfo)
        {
            request.Subtasks.Add(new KeyValuePair<string, string>(key, filePath));
            return this;
        }

        public NervRequestBuilder SetCallBack(NervCallback callback)
        {
            request.Callback = callback;
            return this;
        }

        public NervRequestBuilder SetFilePath(string filePath)
        {
            request.FilePath = filePath;
            return this;
        }

        public NervRequestBuilder SetUrl(string url)
        {
            request.Url = url;
            return this;
        }

        public NervRequest Build()
        {
            return request;
        }
    }

    internal class NervRequestImpl : NervRequest
    {
        /// <summary>Null for a download.</summary>
        internal NervUploadType? UploadType;
        internal NervCallback Callback;
        internal string FilePath;
        internal string Url;
        internal string TaskId;
        internal int ContentType;
        internal Dictionary<NervBatchUploadTaskExtInfoKey, string> ExtInfo;
        internal readonly List<KeyValuePair<string, string>> Subtasks = new List<KeyValuePair<string, string>>();

        public override string GetUrl()
        {
            return Url;
        }
    }

    internal class NervResponseImpl : NervResponse
    {
        private readonly string result;
        private readonly string url;
        private readonly string filePath;
        private readonly long taskId;
        private readonly long fileSize;

        internal NervResponseImpl(string result, string url, string filePath, long taskId, long fileSize)
        {
            this.result = result;
            this.url = url;
            this.filePath = filePath;
            this.taskId = taskId;
            this.fileSize = fileSize;
        }

        public override string Result() { return result; }
        public override string Url() { return url; }
        public override string FilePath() { return filePath; }
        public override long TaskId() { return taskId; }
        public override long FileSize() { return fileSize; }
        public override Dictionary<int, string> ExtInfo() { return new Dictionary<int, string>(); }
    }

    /// <summary>
    /// One transfer. Start runs it (again after Pause); Pause and Cancel stop it without a callback,
    /// and a cancelled or failed task stays ended.
    /// </summary>
    internal class NervTaskImpl : NervTask
    {
        private static long lastId;
        private readonly NervCppProxy nerv;
        private readonly NervRequestImpl request;
        private readonly long id = Interlocked.Increment(ref lastId);
        private NervResponse response;
        private NervTaskState state = NervTaskState.WAITING;
        private CancellationTokenSource cancel;
        private bool started;

        internal NervTaskImpl(NervCppProxy nerv, NervRequestImpl request)
        {
            this.nerv = nerv;
            this.request = request;
        }

        public override void Start()
        {
            lock (this)
            {
                if (state != NervTaskState.WAITING && state != NervTaskState.PAUSED) return;
                bool isRetry = started;
                started = true;
                state = NervTaskState.RUNNING;
                cancel = new CancellationTokenSource();
                CancellationToken token = cancel.Token;
                Task.Run(() => Run(isRetry, token));
            }
        }

        public override void Pause() { Stop(NervTaskState.PAUSED); }
        public override void Cancel() { Stop(NervTaskState.ERROR); }
        public override void Remove() { Cancel(); }
        public override void PauseAll() { nerv.PauseAll(); }
        public override void CancelAll() { nerv.CancelAll(); }
        public override NervTaskState GetState() { return state; }
        public override NervRequest GetRequest() { return request; }
        public override NervResponse GetResponse() { return response; }

        private void Stop(NervTaskState to)
        {
            lock (this)
            {
                if (state != NervTaskState.WAITING && state != NervTaskState.RUNNING) return;
                state = to;
                cancel?.Cancel();
            }
            if (to == NervTaskState.ERROR) nerv.Forget(this);
        }

        private async Task Run(bool isRetry, CancellationToken token)
        {
            NervCallback callback = request.Callback;
            callback?.OnStart(this, isRetry);
            int percent = -1;
            Action<long, long> progress = (done, total) =>
            {
                int now = total > 0 ? (int)(done * 100 / total) : 0;
                if (now == percent) return;
                percent = now;
                callback?.OnProgress(this, (sbyte)now, total, done);
            };
            NervResponse result;
            try
            {
                result = await nerv.Transfer(request, id, progress, token);
            }
            catch (Exception) when (token.IsCancellationRequested)
            {
                // Paused or cancelled: the caller asked for it, so no callback.
                return;
            }
            catch (Exception e)
            {
                lock (this) state = NervTaskState.ERROR;
                nerv.Forget(this);
                nerv.Log?.LogE("nerv", "task " + id + " failed: " + e.Message);
                callback?.OnError(this, (int?)(e as HttpRequestException)?.StatusCode ?? -1);
                return;
            }
            lock (this)
            {
                if (token.IsCancellationRequested) return;
                response = result;
                state = NervTaskState.DONE;
            }
            nerv.Forget(this);
            callback?.OnCompleted(this);
        }
    }

    internal partial class NervCppProxy
    {
        private static readonly HttpClient http = new HttpClient();
        private static int lastSeq;
        private readonly Uri server;
        private readonly ConcurrentDictionary<NervTaskImpl, bool> tasks = new ConcurrentDictionary<NervTaskImpl, bool>();
        internal readonly Logger Log;

        internal unsafe NervCppProxy(NervConfig config, Logger log)
        {
            _cppRefHandle = new NervRefHandle(null);
            server = new Uri("http://" + config.ServerHost + "/");
            Log = log;
        }

        public override NervTask NewTask(NervRequest request)
        {
            var task = new NervTaskImpl(this, (NervRequestImpl)request);
            tasks[task] = true;
            return task;
        }

        /// <summary>Asks the file store for the cover of a video by its url.</summary>
        public override void FetchM3u8Url(string url, NervM3u8UrlFetchCallback listener, long cacheExpireTs, bool isPreLoad)
        {
            int seq = Interlocked.Increment(ref lastSeq);
            Task.Run(async () =>
            {
                string cover;
                try
                {
                    string reply = await Send(new HttpRequestMessage(HttpMethod.Get, new Uri(server, "nerv/cover?url=" + Uri.EscapeDataString(url ?? ""))), CancellationToken.None);
                    using (JsonDocument json = JsonDocument.Parse(reply))
                        cover = json.RootElement.GetProperty("cover_url").GetString();
                }
                catch (Exception e)
                {
                    listener.OnError(seq, 1, (int?)(e as HttpRequestException)?.StatusCode ?? -1);
                    return;
                }
                listener.OnSuccess(NervM3U8UrlFetchCode.CALLDONE, url, new Dictionary<string, string>(), cover, string.Empty);
            });
        }

        internal void PauseAll()
        {
            foreach (NervTaskImpl task in tasks.Keys) task.Pause();
        }

        internal void CancelAll()
        {
            foreach (NervTaskImpl task in tasks.Keys) task.Cancel();
        }

        internal void Forget(NervTaskImpl task)
        {
            tasks.TryRemove(task, out bool _);
        }

        internal async Task<NervResponse> Transfer(NervRequestImpl request, long taskId, Action<long, long> progress, CancellationToken token)
        {
            if (request.UploadType == null)
            {
                long size = await Download(request, progress, token);
                return new NervResponseImpl(null, request.Url, request.FilePath, taskId, size);
            }
            if (request.UploadType != NervUploadType.BATCH)
            {
                long size = new FileInfo(request.FilePath).Length;
                string reply = await Upload(request.FilePath, 0, size, progress, token);
                return new NervResponseImpl(reply, UrlOf(reply), request.FilePath, taskId, size);
            }
            // A batch uploads each subtask file, then posts the object with its files' urls.
            long total = request.Subtasks.Sum(s => new FileInfo(s.Value).Length), done = 0;
            var files = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> subtask in request.Subtasks)
            {
                files[subtask.Key] = UrlOf(await Upload(subtask.Value, done, total, progress, token));
                done += new FileInfo(subtask.Value).Length;
            }
            var batch = new Dictionary<string, object>
            {
                ["task_id"] = request.TaskId,
                ["type"] = request.ContentType,
                ["ext_info"] = request.ExtInfo?.ToDictionary(e => e.Key.ToString(), e => e.Value),
                ["files"] = files
            };
            var message = new HttpRequestMessage(HttpMethod.Post, new Uri(server, "nerv/batch"))
            {
                Content = new StringContent(JsonSerializer.Serialize(batch), Encoding.UTF8, "application/json")
            };
            string result = await Send(message, token);
            return new NervResponseImpl(result, files.Values.FirstOrDefault(), request.FilePath, taskId, total);
        }

        private async Task<string> Upload(string path, long before, long total, Action<long, long> progress, CancellationToken token)
        {
            var message = new HttpRequestMessage(HttpMethod.Post, new Uri(server, "nerv/upload?name=" + Uri.EscapeDataString(Path.GetFileName(path))))
            {
                Content = new FileContent(path, sent => progress(before + sent, total))
            };
            return await Send(message, token);
        }

        /// <summary>Downloads into a side file that becomes the target only when complete.</summary>
        private async Task<long> Download(NervRequestImpl request, Action<long, long> progress, CancellationToken token)
        {
            string part = request.FilePath + ".nerv";
            try
            {
                using (HttpResponseMessage response = await http.GetAsync(new Uri(server, request.Url), HttpCompletionOption.ResponseHeadersRead, token))
                {
                    response.EnsureSuccessStatusCode();
                    long total = response.Content.Headers.ContentLength ?? -1, done = 0;
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(request.FilePath)));
                    using (Stream input = await response.Content.ReadAsStreamAsync(token))
                    using (FileStream output = File.Create(part))
                    {
                        byte[] buffer = new byte[64 * 1024];
                        int read;
                        while ((read = await input.ReadAsync(buffer, 0, buffer.Length, token)) > 0)
                        {
                            await output.WriteAsync(buffer, 0, read, token);
                            progress(done += read, total);
                        }
                    }
                    File.Move(part, request.FilePath, true);
                    return done;
                }
            }
            finally
            {
                File.Delete(part);
            }
        }

        private static async Task<string> Send(HttpRequestMessage message, CancellationToken token)
        {
            using (message)
            using (HttpResponseMessage response = await http.SendAsync(message, token))
            {
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStringAsync(token);
            }
        }

        private static string UrlOf(string reply)
        {
            using (JsonDocument json = JsonDocument.Parse(reply))
                return json.RootElement.GetProperty("url").GetString();
        }

        /// <summary>Streams a file as the request body, reporting the bytes sent.</summary>
        private sealed class FileContent : HttpContent
        {
            private readonly string path;
            private readonly Action<long> sent;

            public FileContent(string path, Action<long> sent)
            {
                this.path = path;
                this.sent = sent;
            }

            protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
            {
                using (FileStream input = File.OpenRead(path))
                {
                    byte[] buffer = new byte[64 * 1024];
                    long done = 0;
                    int read;
                    while ((read = await input.ReadAsync(buffer, 0, buffer.Length)) > 0)
                    {
                        await stream.WriteAsync(buffer, 0, read);
                        sent(done += read);
                    }
                }
            }

            protected override bool TryComputeLength(out long length)
            {
                length = new FileInfo(path).Length;
                return true;
            }
        }
    }
}
