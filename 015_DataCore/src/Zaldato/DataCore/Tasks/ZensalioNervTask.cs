/*
 * Wraps the transfer engine ZensalioNervServices for uploads, downloads and video thumbnail
 * lookups, keyed by a caller-chosen string so that one transfer runs per key. NervTaskDic maps
 * each key to its engine task; completion wrappers remove the entry before calling the caller
 * back, and the two cancel actions that Market routes here remove and cancel it. A download
 * requested again for a running key attaches its callbacks to side dictionaries instead of
 * starting a second transfer, and those callbacks fire when the first one ends. Thumbnail lookups
 * are retried while the engine reports success without a path, up to MAX_TRY_COUNT attempts per
 * URL.
 */
using cppcli_titancpp;
using Zaldato.ChannelNetwork;
using Zaldato.CommonHelper;
using Zaldato.CommonLog;
using Zaldato.DataCommon;
using Zaldato.DataCore.Downloader;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Structs;
using Zaldato.DB;
using Zaldato.DB.Common;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;

namespace Zaldato.DataCore.Tasks
{
    /// <summary>
    /// IMO的本地后台提供的网络接口，供程序其他地方使用
    /// </summary>
    public class ZensalioNervTask : BaseTask
    {
        /// <summary>
        /// Caps thumbnail lookup attempts per URL; it is also passed to GetRandomString when an
        /// upload task id is made.
        /// </summary>
        private const int MAX_TRY_COUNT = 10;

        #region ####单例写法####
        private static ZensalioNervTask _instance;
        /// <summary>
        /// Points at the most recently constructed instance, which Market's task discovery creates;
        /// null before that.
        /// </summary>
        public static ZensalioNervTask Instance
        {
            get { return _instance; }
        }
        #endregion 单例写法

        public ZensalioNervTask()
        {
            _instance = this;
            NervTaskDic = new ConcurrentDictionary<string, NervTask>();
            NervTaskCompletedCallbackDic = new ConcurrentDictionary<string, List<Action<CompletedCallbackArgs>>>();
            NervTaskProgressCallbackDic = new ConcurrentDictionary<string, List<Action<ProgressCallbackArgs>>>();
            GetVideoThumbnailUrlDic = new ConcurrentDictionary<string, List<Action<CompletedCallbackArgs>>>();
            GetVideoThumbnailUrlTryCountDic = new ConcurrentDictionary<string, int>();
        }

        /// <summary>
        /// These are the only action types Market.RunTask sends to this task.
        /// </summary>
        protected override List<ActionTypes> RegisterTaskType()
        {
            return new List<ActionTypes>() { ActionTypes.CancelNervUpload, ActionTypes.CancelNervDownload };
        }

        protected internal override object StartTask(ActionTypes actionType, ActionParamer para)
        {
            switch (actionType)
            {
                case ActionTypes.CancelNervUpload:
                    return CancelNervUpload(para);
                case ActionTypes.CancelNervDownload:
                    return CancelNervDownload(para);
                default:
                    break;
            }

            // Reached only for action types outside the switch, which RunTask does not send here
            // because it filters by ActionGroup.
            return UndoInfo;
        }

        /// <summary>
        /// Passes the app's active (foreground) state on to the transfer engine.
        /// </summary>
        public void onActiveChange(bool active)
        {
            ZensalioNervServices.Instance.OnActiveChange(active);
        }

        /// <summary>
        /// 取消正在下载的文件
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        private object CancelNervDownload(ActionParamer para)
        {
            // Str0 carries the same key that was passed to DownloadFile.
            string keyName = para.Str0;
            NervTask task;
            // When the key has no running transfer nothing happens, not even the ack callback.
            if (NervTaskDic.TryRemove(keyName, out task))
            {
                if (task != null)
                {
                    task.Cancel();
                }
                // The ack runs after Cancel and before the waiting callbacks are failed.
                para.onDispatcherAckCallback?.Invoke();

                // Callers that joined this download through a later DownloadFile call are told it
                // failed; the first caller's callback lives in the engine's wrapper and is not
                // called here.
                if (NervTaskCompletedCallbackDic.TryRemove(keyName, out List<Action<CompletedCallbackArgs>> completedActions))
                {
                    var args = new CompletedCallbackArgs
                    {
                        IsError = true
                    };
                    foreach (var item in completedActions)
                    {
                        item.Invoke(args);
                    }
                }
                // Joined progress listeners are dropped without notice.
                NervTaskProgressCallbackDic.TryRemove(keyName, out List<Action<ProgressCallbackArgs>> progressActions);
            }
            return null;
        }

        /// <summary>
        /// 取消上传
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        private object CancelNervUpload(ActionParamer para)
        {
            // Unlike the download cancel, no queued callbacks are failed, because uploads never
            // register joined listeners.
            if (NervTaskDic.TryRemove(para.Str0, out NervTask task))
            {
                if (task != null)
                {
                    task.Cancel();
                }
                para.onDispatcherAckCallback?.Invoke();
            }
            return null;
        }

        /// <summary>
        /// 分批次上传文件或语音
        /// </summary>
        /// <param name="keyName">键值，用来判断任务是否存在</param>
        /// <param name="fileFullName">文件完整路径</param>
        /// <param name="uploadType">上传的文件类型</param>
        /// <param name="completedCallback">结果回调</param>
        /// <param name="progressCallback">进度回调</param>
        public void UploadFile(string keyName, string fileFullName, FileType uploadType, Action<CompletedCallbackArgs> completedCallback = null, Action<ProgressCallbackArgs> progressCallback = null)
        {
            // Runs on the thread pool, so the call returns before the upload starts; if keyName is
            // already in NervTaskDic the call does nothing and its callbacks are never called.
            Async(delegate
           {
               if (!NervTaskDic.ContainsKey(keyName))
               {
                   // The wrapper removes the key before calling back, so the callback can start a
                   // new upload under the same key.
                   Action<CompletedCallbackArgs> newCompletedCallback = (CompletedCallbackArgs result) =>
                   {
                       if (NervTaskDic.TryRemove(keyName, out NervTask t))
                       {
                           t = null;
                       }
                       completedCallback?.Invoke(result);
                   };
                   // The engine task is stored under keyName so CancelNervUpload can find and
                   // cancel it.
                   var task = ZensalioNervServices.Instance.UploadFile(fileFullName, uploadType, newCompletedCallback, progressCallback);
                   NervTaskDic.TryAdd(keyName, task);
               }
           });
        }

        /// <summary>
        /// Like UploadFile, but it builds a record for the engine's batch upload holding the
        /// session, the user, a stream id for the user and target buid, a fresh task id and the
        /// caller's imdata, and passes it along with the thumbnail path.
        /// </summary>
        public void UploadFileBatch(string keyName, string fileFullName, string thumbPath, string buid, JObject imdata, FileType fileType, Action<CompletedCallbackArgs> completedCallback = null, Action<ProgressCallbackArgs> progressCallback = null)
        {
            Async(delegate
            {
                if (!NervTaskDic.ContainsKey(keyName))
                {
                    var taskId = Utils.GetRandomString(MAX_TRY_COUNT);
                    // Group and one-to-one targets get different stream ids.
                    bool isGroup = Utils.IsGroupBuid(buid);
                    var streamId = Utils.GenerateStreamId(ZALDATO.Instance.User.Uid, buid, isGroup);

                    // object_type is the lower-cased FileType name; for example, FileType.Vcard
                    // becomes "vcard".
                    Dictionary<string, object> recordData = new Dictionary<string, object>()
                    {
                        { "ssid", NetMarket.Instance.GetSSID() },
                        { "uid", ZALDATO.Instance.User.Uid},
                        { "stream_id", streamId},
                        { "task_id", taskId },
                        { "object_type", fileType.ToString().ToLower()},
                        { "imdata", imdata.ToObject<Dictionary<string, object>>() },
                    };


                    // Both user-agent fields carry the same value, and signup_cc falls back to an
                    // empty string when the user has no phone country code.
                    Dictionary<string, string> client_info = new Dictionary<string, string>()
                    {
                        { "udid", ApplicationSettings.Instance.Udid },
                        { "user-agent", UserAgentHelper.GetUA() },
                        { "full-user-agent", UserAgentHelper.GetUA() },
                        { "signup_cc", ZALDATO.Instance.User.PhoneCC ?? ""}
                    };
                    recordData.Add("client_info", client_info);

                    Action<CompletedCallbackArgs> newCompletedCallback = (CompletedCallbackArgs result) =>
                    {
                        if (NervTaskDic.TryRemove(keyName, out NervTask t))
                        {
                            t = null;
                        }
                        completedCallback?.Invoke(result);
                    };

                    var task = ZensalioNervServices.Instance.UploadFileBatch(taskId, fileFullName, thumbPath, fileType, recordData, newCompletedCallback, progressCallback);
                    NervTaskDic.TryAdd(keyName, task);
                }
            });
        }

        /// <summary>
        /// 管理每次请求的回调
        /// </summary>
        private ConcurrentDictionary<string, NervTask> NervTaskDic;
        /// <summary>
        /// 完成请求的回调
        /// </summary>
        private ConcurrentDictionary<string, List<Action<CompletedCallbackArgs>>> NervTaskCompletedCallbackDic;
        /// <summary>
        /// 下载进度
        /// </summary>
        private ConcurrentDictionary<string, List<Action<ProgressCallbackArgs>>> NervTaskProgressCallbackDic;
        /// <summary>
        /// Callbacks waiting per URL; the first lookup that ends with a path or an error calls and
        /// removes all of them.
        /// </summary>
        private ConcurrentDictionary<string, List<Action<CompletedCallbackArgs>>> GetVideoThumbnailUrlDic;
        /// <summary>
        /// Remaining attempts per URL, shared by every lookup for it; because TryAdd keeps an
        /// existing entry, a new request does not refill the count.
        /// </summary>
        private ConcurrentDictionary<string, int> GetVideoThumbnailUrlTryCountDic;

        /// <summary>
        /// A null callback still starts a lookup but registers nothing to be told of the result.
        /// </summary>
        public void GetVideoThumbnailUrl(string url, Action<CompletedCallbackArgs> completedCallback = null)
        {
            Async(delegate
            {
                if (completedCallback != null)
                {
                    if (GetVideoThumbnailUrlDic.ContainsKey(url))
                    {
                        GetVideoThumbnailUrlDic[url].Add(completedCallback);
                    }
                    else
                    {
                        GetVideoThumbnailUrlDic.TryAdd(url, new List<Action<CompletedCallbackArgs>>() { completedCallback });
                    }
                }

                GetVideoThumbnailUrlTryCountDic.TryAdd(url, MAX_TRY_COUNT);
                // Each public call starts its own engine lookup, which spends one attempt from the
                // shared count.
                GetVideoThumbnailUrl(url);
            });
        }

        private void GetVideoThumbnailUrl(string url)
        {
            // Example: the first call finds 10, stores 9 and asks the engine; after ten results
            // with no path the count is 0, and the next call takes the else branch and fails all
            // waiters.
            if (GetVideoThumbnailUrlTryCountDic.TryGetValue(url, out int tryCount) && tryCount > 0)
            {
                GetVideoThumbnailUrlTryCountDic[url] = tryCount - 1;
                Action<CompletedCallbackArgs> completedCallback = async (CompletedCallbackArgs result) =>
                {
                    // Success with a path delivers to all waiters and clears the count; success
                    // without a path waits 400 ms and tries again; an error goes straight to the
                    // waiters with no retry.
                    if (result.IsError == false)
                    {
                        if (string.IsNullOrEmpty(result.FilePath) == false)
                        {
                            if (GetVideoThumbnailUrlDic.TryRemove(url, out List<Action<CompletedCallbackArgs>> completedActions))
                            {
                                foreach (var item in completedActions)
                                {
                                    item.Invoke(result);
                                }
                            }
                            GetVideoThumbnailUrlTryCountDic.TryRemove(url, out tryCount);
                        }
                        else
                        {
                            // The delay is awaited inside an async lambda, so the engine's
                            // callback returns at once instead of blocking for 400 ms.
                            await System.Threading.Tasks.Task.Delay(400);
                            GetVideoThumbnailUrl(url);
                        }
                    }
                    else
                    {
                        if (GetVideoThumbnailUrlDic.TryRemove(url, out List<Action<CompletedCallbackArgs>> completedActions))
                        {
                            foreach (var item in completedActions)
                            {
                                item.Invoke(result);
                            }
                        }
                        GetVideoThumbnailUrlTryCountDic.TryRemove(url, out tryCount);
                    }
                };
                ZensalioNervServices.Instance.GetVideoThumbnailUrl(url, completedCallback);
            }
            else
            {
                // Also reached when another lookup for the same URL already finished and removed
                // the count; the waiter list is gone by then, so only the log line results.
                LogHelper.Error($"[GetVideoThumbnailUrl error]url={url},尝试次数={MAX_TRY_COUNT}");
                if (GetVideoThumbnailUrlDic.TryRemove(url, out List<Action<CompletedCallbackArgs>> completedActions))
                {
                    foreach (var item in completedActions)
                    {
                        item.Invoke(new CompletedCallbackArgs { IsError = true });
                    }
                }
                GetVideoThumbnailUrlTryCountDic.TryRemove(url, out tryCount);
            }
        }

        /// <summary>
        /// Unlike the upload methods this runs on the caller's thread. Apart from Vcard, a file
        /// already at its download path is reported at once as a success without touching the
        /// engine or the key dictionaries.
        /// </summary>
        public void DownloadFile(string keyName, string fileUrl, string fileName, FileType downType, Action<CompletedCallbackArgs> completedCallback = null, Action<ProgressCallbackArgs> progressCallback = null, bool isMessage = true)
        {
            if (downType != FileType.Vcard)
            {
                string downFilePath = FSUtils.GetDownloadFileFullName(downType, fileName);
                if (File.Exists(downFilePath))
                {
                    completedCallback?.Invoke(new CompletedCallbackArgs()
                    {
                        IsError = false,
                        ErrorCode = 0,
                        FileUrl = fileUrl,
                        FilePath = downFilePath,
                    });
                    return;
                }
            }

            // The first request for a key starts the transfer; later requests while it runs only
            // add their callbacks to the side dictionaries.
            if (!NervTaskDic.ContainsKey(keyName))
            {
                // On completion: free the key, call the first caller, call the joined callers,
                // drop the progress listeners, then update the stored message if isMessage is set.
                Action<CompletedCallbackArgs> newCompletedCallback = (CompletedCallbackArgs result) =>
                {
                    if (NervTaskDic.TryRemove(keyName, out NervTask t))
                    {
                        t = null;
                    }

                    completedCallback?.Invoke(result);

                    if (NervTaskCompletedCallbackDic.TryRemove(keyName, out List<Action<CompletedCallbackArgs>> completedActions))
                    {
                        foreach (var item in completedActions)
                        {
                            item.Invoke(result);
                        }

                    }
                    NervTaskProgressCallbackDic.TryRemove(keyName, out List<Action<ProgressCallbackArgs>> progressActions);

                    if (isMessage)
                    {
                        UpdateMessageDownloadState(keyName, result);
                    }
                };

                Action<ProgressCallbackArgs> newProgressCallback = (ProgressCallbackArgs progress) =>
                {
                    // Progress goes to the first caller and then to every joined listener.
                    progressCallback?.Invoke(progress);
                    if (NervTaskProgressCallbackDic.TryGetValue(keyName, out List<Action<ProgressCallbackArgs>> actions))
                    {
                        foreach (var item in actions)
                        {
                            item.Invoke(progress);
                        }
                    }
                };

                var task = ZensalioNervServices.Instance.DownloadFile(fileUrl, fileName, downType, newCompletedCallback, newProgressCallback);
                // A null engine task is not stored, so the key stays free and a later call starts
                // a new attempt.
                if (task != null)
                {
                    NervTaskDic.TryAdd(keyName, task);
                }
            }
            else
            {
                // Callbacks stored here fire only through the running transfer's completion
                // wrapper or a download cancel.
                if (completedCallback != null)
                {
                    if (NervTaskCompletedCallbackDic.ContainsKey(keyName))
                    {
                        NervTaskCompletedCallbackDic[keyName].Add(completedCallback);
                    }
                    else
                    {
                        NervTaskCompletedCallbackDic.TryAdd(keyName, new List<Action<CompletedCallbackArgs>>() { completedCallback });
                    }
                }

                if (progressCallback != null)
                {
                    if (NervTaskProgressCallbackDic.ContainsKey(keyName))
                    {
                        NervTaskProgressCallbackDic[keyName].Add(progressCallback);
                    }
                    else
                    {
                        NervTaskProgressCallbackDic.TryAdd(keyName, new List<Action<ProgressCallbackArgs>>() { progressCallback });
                    }
                }
            }
        }

        /// <summary>
        /// 更新message数据
        /// </summary>
        /// <param name="keyid"></param>
        /// <param name="args"></param>
        private void UpdateMessageDownloadState(string keyid, CompletedCallbackArgs args)
        {
            // Runs on the thread pool and looks up the MessageModel whose key id is the download
            // key.
            Async(delegate
            {
                ActionParamer p = new ActionParamer
                {
                    Str0 = typeof(MessageModel).ToString(),
                    Str1 = keyid
                };
                var result = DBMarket.Instance.Execute(DBActionTypes.GetByKeyID, p);
                // If the lookup fails or finds no message, nothing is written.
                if (result.ResultType == DataModel.Enums.TaskResultTypes.Success)
                {
                    var target = (result.Data) as MessageModel;
                    if (target != null)
                    {
                        // An error result marks the file Fail, anything else Success, and the
                        // local path is taken from the result.
                        target.FileStatus = args.IsError ? DataModel.Models.Messages.FileStatusEnum.Fail : DataModel.Models.Messages.FileStatusEnum.Success;
                        target.LocalFilePath = args.FilePath;
                        // The same parameter object is reused for Update, with both strings
                        // cleared and the message set as Target.
                        p.Str0 = p.Str1 = string.Empty;
                        p.Target = target;
                        DBMarket.Instance.Execute(DBActionTypes.Update, p);
                    }
                }
            });
        }
    }
}
