using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Zaldato.CommonHelper;
using Zaldato.CommonHelper.Collections;
using Zaldato.DataCommon;
using Zaldato.DataCore.Tasks;
using Zaldato.DataModel.Enums;
using Zaldato.Language.Properties;

namespace Zaldato.Dispatcher.Loader
{
    /// <summary>
    /// Gets a video as a local file: a file path as it is, an http URL downloaded through the Nerv
    /// transfer into the user's video folder, where it stays as the disk cache. The completion gets
    /// (failReason, localPath, key, cacheType): failReason null on success, else "not_found",
    /// "deleted" or "error"; key is Pixel.FixPixelId of the URL.
    /// </summary>
    public class VideoLoader
    {
        private static readonly Lazy<VideoLoader> lazy = new Lazy<VideoLoader>(() => new VideoLoader());

        public static VideoLoader Instance => lazy.Value;

        private VideoLoader()
        {
        }

        /// <summary>
        /// forceDownload fetches the video again even when the cache holds it; silent reports no
        /// progress.
        /// </summary>
        public void LoadVideo(string url, Action<string, string, string, CacheType> completedCallback, Action<int> progressCallback = null, bool forceDownload = false, bool silent = false)
        {
            string key = Pixel.FixPixelId(url);
            if (string.IsNullOrEmpty(url))
            {
                completedCallback?.Invoke("not_found", null, key, CacheType.None);
                return;
            }
            if (!FileHelper.CheckIdIsHttp(url))
            {
                bool exists = File.Exists(url);
                completedCallback?.Invoke(exists ? null : "not_found", exists ? url : null, key, CacheType.None);
                return;
            }

            string fileName = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(url))) + ".mp4";
            string cachePath = FSUtils.GetDownloadFileFullName(FileType.Video, fileName);
            if (forceDownload && File.Exists(cachePath))
            {
                File.Delete(cachePath);
            }
            CacheType cacheType = File.Exists(cachePath) ? CacheType.Disk : CacheType.None;
            ZensalioNervTask.Instance.DownloadFile(url, url, fileName, FileType.Video, result =>
            {
                if (result.IsError)
                {
                    completedCallback?.Invoke(result.ErrorCode == 404 ? "not_found" : result.ErrorCode == 410 ? "deleted" : "error", null, key, cacheType);
                }
                else
                {
                    completedCallback?.Invoke(null, result.FilePath, key, cacheType);
                }
            }, silent || progressCallback == null ? (Action<DataModel.Models.ProgressCallbackArgs>)null : progress => progressCallback(progress.Percent), false);
        }

        /// <summary>
        /// The text shown for a failure reason.
        /// </summary>
        public static string GetFailMessage(string failReason)
        {
            return failReason == "not_found" || failReason == "deleted" ? Resources.VideoExpired : Resources.VideoLoadFailed;
        }
    }
}
