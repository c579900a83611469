/*
 * Runs uploads, batch uploads, downloads and video-cover lookups through the Nerv service of the
 * Titancpp engine, as a lazily created singleton. The constructor initialises Titancpp with
 * logging, environment and stats-reporting adapters, passes network availability into it, then
 * creates Nerv from load-balancer, cache and backend-host settings. Each transfer method builds a
 * request with NervRequestBuilder and attaches a MyNervCallback, which turns engine events into
 * CompletedCallbackArgs and ProgressCallbackArgs for the caller. It then creates and starts a
 * NervTask and returns it. Dispose destroys the Titancpp instance.
 */
namespace Zaldato.DataCore.Downloader
{
    using cppcli_titancpp;
    using Zaldato.ZalteLio;
    using Zaldato.CommonLog;
    using Zaldato.DataCommon;
    using Zaldato.DataModel.Enums;
    using Zaldato.DataModel.Models;
    using Newtonsoft.Json;
    using NLog;
    using System;
    using System.Collections.Generic;
    using System.Data.HashFunction.CityHash;
    using System.IO;
    using System.Net.NetworkInformation;
    using System.Text;

    internal class ZensalioNervServices : IDisposable
    {
        static readonly Lazy<ZensalioNervServices> lazy = new Lazy<ZensalioNervServices>(() => new ZensalioNervServices());
        public static ZensalioNervServices Instance => lazy.Value;

        private readonly Titancpp titancpp;
        private readonly Nerv nerv;
        protected readonly NLog.Logger log = LogManager.GetLogger(typeof(ZensalioNervServices).Name);

        private ZensalioNervServices()
        {
            // Release builds pass 2 and other builds pass 0. With MyLogger's thresholds, 0 lets
            // every level through, while 2 drops debug and verbose messages.
            sbyte logLevel = (sbyte)(ApplicationProperties.Instance.IsRelease ? 2 : 0);
            titancpp = Titancpp.Init(new MyLogger(log, logLevel), new MyEnvProvider(), new MyReporter());
            NetworkChange.NetworkAvailabilityChanged += (s, e) => titancpp.OnNetworkChanged(e.IsAvailable);
            // The event only fires on changes, so the current state is reported once here.
            titancpp.OnNetworkChanged(NetworkInterface.GetIsNetworkAvailable());
            NervLbsConfig nervLbsConfig = new NervLbsConfig(
                new List<string> { "fgw.messenger.example", "fgw.messenger.example", "fgw.messenger.example" },
                "fgwlbs.messenger.example",
                new List<string> { "203.0.113.10", "203.0.113.10", "203.0.113.10", "203.0.113.10", "203.0.113.10", "203.0.113.10" },
                new List<string> { "203.0.113.20", "203.0.113.20", "203.0.113.20" },
                new List<int> { 375, 4937, 17953, 46216 }, "socks.relay.example");
            long DISK_CACHE_LIMIT = 3L << 30; // 3G
            long RAM_CACHE_LIMIT = 200L << 20; // 200M
            long DISK_CACHE_MIN_TIME = 60 * 60 * 24 * 7; // 7days
            NervConfig nervConfig = new NervConfig(logLevel, true, false, 2, true, false,
               ContactService.NervPath, DISK_CACHE_LIMIT, RAM_CACHE_LIMIT, DISK_CACHE_MIN_TIME, true, nervLbsConfig, ApplicationSettings.Instance.BackendHostName);

            // Created last, from the full config, and used by every transfer method below.
            nerv = titancpp.InitNerv(nervConfig);
        }

        /// <summary>
        /// Returns the started task. Completion and progress reach the caller only through the
        /// delegates wrapped in MyNervCallback.
        /// </summary>
        public NervTask UploadFile(string filePath, FileType uploadType, Action<CompletedCallbackArgs> completedCallback = null, Action<ProgressCallbackArgs> progressCallback = null)
        {
            NervRequestBuilder builder = NervRequestBuilder.Create();
            // Only FileType.File uses the FILE upload type. Image, video, voice and every other
            // type go through NONE.
            NervUploadType type = uploadType == FileType.File ? NervUploadType.FILE : NervUploadType.NONE;
            builder
                .UploadEx(type)
                .SetCallBack(new MyNervCallback(log) { CompletedCallback = completedCallback, ProgressCallback = progressCallback })
                .SetFilePath(filePath);

            NervTask nervTask = nerv.NewTask(builder.Build());
            nervTask.Start();
            return nervTask;
        }

        /// <summary>
        /// Sends the file as an "object_url" subtask under taskId. Its content type comes from
        /// ParseFileType, and extInfos travels as JSON under the IMOIMUPLOADJSONDATA key.
        /// </summary>
        public NervTask UploadFileBatch(string taskId, string filePath, string thumbPath, FileType fileType, Dictionary<string, object> extInfos, Action<CompletedCallbackArgs> completedCallback = null, Action<ProgressCallbackArgs> progressCallback = null)
        {
            int type = ParseFileType(fileType);
            // Json.NET turns a null dictionary into the string "null", so the ext entry is always
            // present.
            string extString = JsonConvert.SerializeObject(extInfos);

            NervRequestBuilder builder = NervRequestBuilder.Create();
            NervRequestBuilder request = builder
                .UploadBatch(taskId, type, new Dictionary<NervBatchUploadTaskExtInfoKey, string> {
                    { NervBatchUploadTaskExtInfoKey.IMOIMUPLOADJSONDATA, extString }
                })
                .AddSubtask("object_url", filePath, 61, new Dictionary<int, string>());
            request
                .SetCallBack(new MyNervCallback(log) { CompletedCallback = completedCallback, ProgressCallback = progressCallback });

            // Only videos with a non-empty thumbPath get a second "thumbnail_url" subtask. It is
            // added on builder, and builder is what gets built.
            if (fileType == FileType.Video && !string.IsNullOrEmpty(thumbPath))
            {
                builder
                    .AddSubtask("thumbnail_url", thumbPath, 61, new Dictionary<int, string>());
            }

            NervTask nervTask = nerv.NewTask(builder.Build());
            nervTask.Start();
            return nervTask;
        }

        /// <summary>
        /// Returns null when an existing file is reused, so callers must allow for a null task.
        /// </summary>
        public NervTask DownloadFile(string fileUrl, string fileName, FileType downType, Action<CompletedCallbackArgs> completedCallback = null, Action<ProgressCallbackArgs> progressCallback = null)
        {
            NervRequestBuilder builder = NervRequestBuilder.Create();
            string filePath = FSUtils.GetDownloadFileFullName(downType, fileName);
            // The existence checks and renaming apply only to names without a root. For a rooted
            // name the path from GetDownloadFileFullName is used as it is, even if a file is
            // there.
            if (string.IsNullOrEmpty(Path.GetPathRoot(fileName)))
            {
                // For any type other than File, an existing file counts as already downloaded. The
                // callback is invoked synchronously with that path, and no task is created.
                if (downType != FileType.File && File.Exists(filePath))
                {
                    completedCallback?.Invoke(new CompletedCallbackArgs {
                        IsError = false,
                        ErrorCode = 0,
                        FileUrl = fileUrl,
                        FilePath = filePath
                    });
                    return null;
                }

                int index = 1;
                // For FileType.File a free name is picked instead: if report.pdf exists, it tries
                // report(1).pdf, then report(2).pdf, and so on. The directory comes from filePath
                // and the name parts from fileName.
                while (File.Exists(filePath))
                {
                    filePath = Path.Combine(Path.GetDirectoryName(filePath), $"{Path.GetFileNameWithoutExtension(fileName)}({index++}){Path.GetExtension(fileName)}");
                }
            }

            // Mirrors UploadFile: only FileType.File uses the FILE download type.
            NervDownloadType type = downType == FileType.File ? NervDownloadType.FILE : NervDownloadType.NONE;
            builder
                .DownloadEx(type)
                .SetCallBack(new MyNervCallback(log) { CompletedCallback = completedCallback, ProgressCallback = progressCallback })
                .SetFilePath(filePath)
                .SetUrl(fileUrl);

            NervTask nervTask = nerv.NewTask(builder.Build());
            nervTask.Start();
            return nervTask;
        }

        /// <summary>
        /// 获取视频封面
        /// </summary>
        /// <param name="url"></param>
        public void GetVideoThumbnailUrl(string url, Action<CompletedCallbackArgs> completedCallback = null)
        {
            // The result arrives later through MyNervM3u8UrlFetchCallback, and 0 and false are
            // passed to the engine as they stand.
            nerv.FetchM3u8Url(url, new MyNervM3u8UrlFetchCallback(log) { CompletedCallback = completedCallback }, 0, false);
        }


        public class MyNervM3u8UrlFetchCallback : NervM3u8UrlFetchCallback
        {
            private NLog.Logger log;
            public Action<CompletedCallbackArgs> CompletedCallback { get; set; }

            public MyNervM3u8UrlFetchCallback(NLog.Logger log)
            {
                this.log = log;
            }
            /// <summary>
            /// Only errCode reaches the caller as ErrorCode, while errStage is only logged.
            /// </summary>
            public override void OnError(int seq, int errStage, int errCode)
            {
                log.Error($"[GetVideoThumbnailUrl error]errState={errStage},errCode={errCode}");
                CompletedCallback?.Invoke(new CompletedCallbackArgs { IsError = true, ErrorCode = errCode });
            }

            /// <summary>
            /// Gives three outcomes. A non-empty coverUrl means success, with the URL in FilePath.
            /// CPROC or CPARTIALDONE without a cover gives IsError false and no FilePath. Any other
            /// code gives IsError true. Callers must check FilePath to tell a finished result from
            /// one still in progress.
            /// </summary>
            public override void OnSuccess(NervM3U8UrlFetchCode code, string topUrl, Dictionary<string, string> progMap, string coverUrl, string extStr)
            {
                if (!string.IsNullOrEmpty(coverUrl))
                {
                    log.Info($"[GetVideoThumbnailUrl success]code={code},topUrl={topUrl},coverUrl={coverUrl}");
                    CompletedCallback?.Invoke(new CompletedCallbackArgs { IsError = false, FilePath = coverUrl });
                    return;
                }
                if (code == NervM3U8UrlFetchCode.CPROC ||
                    code == NervM3U8UrlFetchCode.CPARTIALDONE)
                {
                    log.Info($"[GetVideoThumbnailUrl ongoing]code={code}");
                    CompletedCallback?.Invoke(new CompletedCallbackArgs { IsError = false });
                    return;
                }
                log.Info($"[GetVideoThumbnailUrl error]code={code}");
                CompletedCallback?.Invoke(new CompletedCallbackArgs { IsError = true });

            }
        }

        /// <summary>
        /// Tells the engine whether the app is in the foreground.
        /// </summary>
        public void OnActiveChange(bool active)
        {
            titancpp.OnForegroundChanged(active);
        }

        public void Dispose()
        {
            // Lazy keeps this object, so Instance returns it again after Dispose, with its
            // Titancpp already destroyed.
            titancpp.Destroy();
        }

        /// <summary>
        /// Gives UploadBatch its numeric content type: the four listed types map to their own
        /// NervContentType, and every other FileType maps to Other.
        /// </summary>
        private int ParseFileType(FileType fileType)
        {
            switch (fileType)
            {
                case FileType.File:
                    return (int)NervContentType.File;
                case FileType.Image:
                    return (int)NervContentType.Jpeg;
                case FileType.Video:
                    return (int)NervContentType.Mp4;
                case FileType.Audio:
                    return (int)NervContentType.Voice;
                default:
                    return (int)NervContentType.Other;
            }
        }

        /// <summary>
        /// Adapts engine logging to NLog. Level() reports the stored level to the engine, and each
        /// method drops messages below it: debug needs 0, verbose at most 1, info 2, warn 3 and
        /// error 4. At level 2, for example, info, warn and error pass.
        /// </summary>
        public class MyLogger : cppcli_titancpp.Logger
        {
            private NLog.Logger log;
            private int logLevel;

            public MyLogger(NLog.Logger log, int logLevel)
            {
                this.log = log;
                this.logLevel = logLevel;
            }

            public override int Level()
            {
                return logLevel;
            }

            public override void LogD(string tag, string msg)
            {
                if (logLevel > 0) return;
                log.Debug(tag + " " + msg);
            }

            public override void LogE(string tag, string msg)
            {
                if (logLevel > 4) return;
                log.Error(tag + " " + msg);
            }

            public override void LogI(string tag, string msg)
            {
                if (logLevel > 2) return;
                log.Info(tag + " " + msg);
            }

            public override void LogV(string tag, string msg)
            {
                if (logLevel > 1) return;
                log.Trace(tag + " " + msg);
            }

            public override void LogW(string tag, string msg)
            {
                if (logLevel > 3) return;
                log.Warn(tag + " " + msg);
            }
        }

        /// <summary>
        /// Supplies identity and paths to the engine. Appid is a fixed 62, Uid32 is always 0, and
        /// the config directory and country code come from ContactService.
        /// </summary>
        public class MyEnvProvider : EnvironmentInfoProvider
        {
            public override int Appid()
            {
                return 62;
            }

            public override string ConfigDir()
            {
                return ContactService.NervConfigPath;
            }

            public override string CountryCode()
            {
                return ContactService.GetPhoneCountryCode();
            }

            public override int Uid32()
            {
                return 0;
            }

            public override long Uid64()
            {
                // With no user uid the engine gets 0.
                if (ZALDATO.Instance.User.Uid == null)
                {
                    return 0;
                }

                ICityHashConfig config = new CityHashConfig { HashSizeInBits = 64 };
                ICityHash hasher = CityHashFactory.Instance.Create(config);
                // Otherwise the UTF-8 bytes of the uid are hashed with 64-bit CityHash, the first
                // eight hash bytes are read as an Int64, and Math.Abs drops the sign.
                return Math.Abs(BitConverter.ToInt64(hasher.ComputeHash(Encoding.UTF8.GetBytes(ZALDATO.Instance.User.Uid ?? "")).Hash, 0));
            }
        }

        /// <summary>
        /// Forwards engine stats to ZalteLioManager, passing the engine's delay flag inverted as
        /// the last argument of ReadyReport.
        /// </summary>
        public class MyReporter : ReportDelegate
        {
            public override void ReportStat(string eventId, Dictionary<string, string> data, bool delay)
            {
                ZalteLioManager.Instance.ReadyReport(eventId, data, !delay);
            }

            public override void ReportStatBaseEvent(byte[] msg, int uri, bool delay)
            {
                ZalteLioManager.Instance.ReadyReport(uri, msg, !delay);
            }
        }

        public class MyNervCallback : NervCallback
        {
            private NLog.Logger log;
            public Action<CompletedCallbackArgs> CompletedCallback { get; set; }
            public Action<ProgressCallbackArgs> ProgressCallback { get; set; }

            public MyNervCallback(NLog.Logger log)
            {
                this.log = log;
            }

            /// <summary>
            /// On success, the response's URL, local file path and Result string (the batch upload
            /// reply) go to the caller, with ErrorCode 0 and NERV_RET_OK.
            /// </summary>
            public override void OnCompleted(NervTask t)
            {
                string fileUrl = t.GetResponse().Url();
                string filePath = t.GetResponse().FilePath();
                t.GetResponse().ExtInfo();
                string resultJson = t.GetResponse().Result(); // 批量上传返回的信息

                CompletedCallback?.Invoke(new CompletedCallbackArgs {
                    IsError = false,
                    ErrorCode = 0,
                    FileUrl = fileUrl,
                    FilePath = filePath,
                    ResultJson = resultJson,
                    NervData = new NervData { RetCode = NervRetCode.NERV_RET_OK }
                });
            }

            public override void OnError(NervTask t, int code)
            {
                log.Error($"url={t.GetRequest().GetUrl()}, code={code}");
                // The engine's code goes both into ErrorCode and, cast, into NervData.RetCode,
                // with the callback type marked as error.
                CompletedCallback?.Invoke(new CompletedCallbackArgs { IsError = true, ErrorCode = code,
                    NervData = new NervData { RetCode = (NervRetCode)code, CompleteCallbackType = NervCompleteCallbackType.NERV_COMPLETE_CALLBACK_TYPE_ERROR } });
            }

            public override void OnProgress(NervTask t, sbyte percent, long fileSize, long transferSize)
            {
                // The engine's percent, total size and transferred size are passed through
                // unchanged.
                ProgressCallback?.Invoke(new ProgressCallbackArgs { Percent = percent, FileSize = fileSize, TransferSize = transferSize});
            }

            public override void OnStatistics(NervTask t, Dictionary<int, string> stat)
            {
            }

            public override void OnStart(NervTask t, bool isRetry)
            {
            }
        }
    }
}
