/*
 * Queues HTTP downloads and runs at most ten at once through WebClient, handing each result to a
 * caller's callback. DownloadTask enqueues a QueuedItemData and starts it right away if fewer than
 * ten are running. DownloadNext dequeues one item, raises the shared counter, records the item in
 * downloadingList by path and starts an async download. When that finishes, HandleItemDownloaded
 * reports bytes or an "error" string, removes the item, lowers the counter and pulls more queued
 * items until the slots are full or the queue is empty.
 */
namespace Zaldato.DataCore.Downloader
{
    using Zaldato.CommonLog;
    using Zaldato.DataCommon;
    using System;
    using System.Collections.Concurrent;
    using System.IO;
    using System.Net;
    using System.Threading;

    public class HttpsDownloaderV2
    {
        const int MAX_PARALLEL_DOWNLOADS = 10;

        /// <summary>
        /// Created on first access to Instance, and the private constructor makes Instance the only
        /// way to get an object.
        /// </summary>
        static readonly Lazy<HttpsDownloaderV2> lazy =
       new Lazy<HttpsDownloaderV2>(() => new HttpsDownloaderV2());

        internal static HttpsDownloaderV2 Instance { get { return lazy.Value; } }

        /// <summary>
        /// Count of downloads started and not yet completed, changed only through Interlocked
        /// because completion handlers run on other threads.
        /// </summary>
        private int currentlyDownloading = 0;
        private ConcurrentQueue<QueuedItemData> taskQueue;
        /// <summary>
        /// Keyed by path, so for two in-flight downloads of the same path only the first is stored
        /// (TryAdd rejects the duplicate), and the first completion removes that entry.
        /// </summary>
        private ConcurrentDictionary<string, QueuedItemData> downloadingList;

        private HttpsDownloaderV2()
        {
            taskQueue = new ConcurrentQueue<QueuedItemData>();
            downloadingList = new ConcurrentDictionary<string, QueuedItemData>();
        }

        /// <summary>
        /// The callback gets (null, bytes) on success or ("error", null) on failure, and
        /// progressCallback gets a fraction from 0 to 1.
        /// </summary>
        public void DownloadTask(string path, Action<string, byte[]> callback, Action<double> progressCallback = null)
        {
            QueuedItemData newItemData = new QueuedItemData(path, callback, progressCallback);
            taskQueue.Enqueue(newItemData);

            // When all ten slots are busy the item stays queued, and a later completion in
            // HandleItemDownloaded starts it.
            if (currentlyDownloading < MAX_PARALLEL_DOWNLOADS)
            {
                DownloadNext();
            }
        }

        /// <summary>
        /// Returns false only when the queue is empty, which is what stops the refill loop in
        /// HandleItemDownloaded.
        /// </summary>
        private bool DownloadNext()
        {
            QueuedItemData nextItemData;
            if (taskQueue.TryDequeue(out nextItemData))
            {
                int nowDownloading = Interlocked.Increment(ref currentlyDownloading);
                // Going over the limit is only logged, and the download still starts.
                if (nowDownloading > MAX_PARALLEL_DOWNLOADS)
                {
                    LogHelper.Error("Attempted to init to many downloads");
                }

                nextItemData.IsDownloading = true;
                downloadingList.TryAdd(nextItemData.Path, nextItemData);

                WebClient client = new WebClient();
                client.DownloadDataCompleted += WebClient_DownloadDataCompleted;
                // The item is passed as user state and comes back as e.UserState in the completion
                // handler.
                client.DownloadDataAsync(new Uri(nextItemData.Path), nextItemData);

                if (nextItemData.ProgressCallback != null)
                {
                    // ProgressPercentage runs from 0 to 100, so 45 becomes 0.45.
                    client.DownloadProgressChanged += (s, e) => nextItemData.ProgressCallback((double)e.ProgressPercentage / 100);
                }

                return true;
            }
            return false;
        }

        void WebClient_DownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e)
        {
            QueuedItemData itemData = (QueuedItemData)e.UserState;
            // Result is read only when Error is null, because reading Result on a failed
            // completion throws instead of returning data.
            Instance.HandleItemDownloaded(itemData, e.Error == null ? e.Result : null, e.Error);
        }

        void HandleItemDownloaded(QueuedItemData itemData, byte[] bytes, Exception ex)
        {
            QueuedItemData removedItem;

            // A 404 response and any other error are logged with different messages, but both give
            // the caller ("error", null).
            if (ex != null)
            {
                bool notFound = false;

                if(ex is WebException)
                {
                    WebException webEx = ex as WebException;
                    if(webEx.Response is HttpWebResponse && (webEx.Response as HttpWebResponse).StatusCode == HttpStatusCode.NotFound)
                    {
                        LogHelper.Error("Error while downloading over https: ", ex, $@"D:\jenkins\workspace\zaldato-windows\Core\Zaldato.DataCore\Downloader\HttpsDownloaderV2.cs", "HandleItemDownloaded");
                        notFound = true;
                    }
                }
                
                if (!notFound)
                {
                    LogHelper.Error("Error while downloading image: ", ex, $@"D:\jenkins\workspace\zaldato-windows\Core\Zaldato.DataCore\Downloader\HttpsDownloaderV2.cs", "HandleItemDownloaded");
                }
                itemData.Callback("error", null);
            }
            else
            {
                itemData.Callback(null, bytes);
            }

            // The slot is freed only after the caller's callback has returned.
            downloadingList.TryRemove(itemData.Path, out removedItem);
            Interlocked.Decrement(ref currentlyDownloading);

            // try to start 
            for (var i = currentlyDownloading; i < MAX_PARALLEL_DOWNLOADS; i++)
            {
                // Refills the free slots. If the counter is 7 after the decrement, i runs from 7
                // to 9, so up to three more items start, and the loop stops at the first empty
                // dequeue.
                bool success = DownloadNext();
                if (!success)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Holds the per-request state: the path used as URI and dictionary key, a flag set when
        /// the download starts, and the two caller delegates, which are exposed read-only.
        /// </summary>
        private class QueuedItemData
        {
            public string Path;
            public bool IsDownloading;
            private Action<string, byte[]> callback;
            private Action<double> progressCallback;

            public QueuedItemData(string path, Action<string, byte[]> callback, Action<double> progressCallback)
            {
                this.Path = path;
                this.callback = callback;
                this.progressCallback = progressCallback;
            }
            public Action<string, byte[]> Callback
            {
                get
                {
                    return callback;
                }
            }
            public Action<double> ProgressCallback
            {
                get
                {
                    return progressCallback;
                }
            }
        }
    }
}
