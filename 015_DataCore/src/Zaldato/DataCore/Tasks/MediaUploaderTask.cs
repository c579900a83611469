using System;
using System.IO;
using Zaldato.ChannelNetwork;
using Zaldato.CommonLog;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Structs;
using Newtonsoft.Json.Linq;

namespace Zaldato.DataCore.Tasks
{
    /// <summary>
    /// The photo-store (pixel) uploader: sends a photo, voice or video file to the server with the
    /// PixelUpload verb and hands the stored object's id to the callback, or null when the upload
    /// failed. Market builds it with the other tasks; it answers no action of its own.
    /// </summary>
    internal sealed class MediaUploaderTask : BaseTask
    {
        private static MediaUploaderTask _instance;
        internal static MediaUploaderTask Instance { get { return _instance; } }

        public MediaUploaderTask()
        {
            _instance = this;
        }

        /// <summary>
        /// isOriginal is passed on to the server (BoolValue0). Each upload returns null at once;
        /// the id arrives through completedCallback.
        /// </summary>
        public string UploadImage(byte[] bytes, string uid, Action<string> completedCallback, Action<double> progressCallback, bool isOriginal)
        {
            return Upload("image", () => bytes, uid, completedCallback, progressCallback, isOriginal);
        }

        public string UploadImage(string filePath, string uid, Action<string> completedCallback, Action<double> progressCallback, bool isOriginal)
        {
            return Upload("image", () => File.ReadAllBytes(filePath), uid, completedCallback, progressCallback, isOriginal);
        }

        public string UploadAudio(string filePath, string uid, Action<string> completedCallback, Action<double> progressCallback)
        {
            return Upload("audio", () => File.ReadAllBytes(filePath), uid, completedCallback, progressCallback, false);
        }

        public string UploadVideo(string filePath, string uid, Action<string> completedCallback, Action<double> progressCallback)
        {
            return Upload("video", () => File.ReadAllBytes(filePath), uid, completedCallback, progressCallback, false);
        }

        /// <summary>
        /// Sends {Str0: object type, Str1: uid, BoolValue0, obj0: the bytes}; the reply carries
        /// "object_id". Progress is reported once, as 1, when the upload succeeds.
        /// </summary>
        private string Upload(string objectType, Func<byte[]> read, string uid, Action<string> completedCallback, Action<double> progressCallback, bool isOriginal)
        {
            Async(delegate
            {
                byte[] data;
                try
                {
                    data = read();
                }
                catch (Exception ex)
                {
                    LogHelper.Error("[MediaUpload] file not read", ex);
                    completedCallback?.Invoke(null);
                    return;
                }
                NetMarket.Instance.Work(NetActionTypes.PixelUpload, new ActionParamer
                {
                    Str0 = objectType,
                    Str1 = uid,
                    BoolValue0 = isOriginal,
                    obj0 = data,
                    SuccessCallback = result =>
                    {
                        string objectId = (result as JObject)?.Value<string>("object_id");
                        if (!string.IsNullOrEmpty(objectId))
                        {
                            progressCallback?.Invoke(1);
                        }
                        completedCallback?.Invoke(objectId);
                    }
                });
            });
            return null;
        }
    }
}
