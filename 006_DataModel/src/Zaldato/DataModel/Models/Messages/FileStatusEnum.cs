namespace Zaldato.DataModel.Models.Messages
{
    /// <summary>
    /// Values are implicit from 0, so inserting a member shifts every later number, which matters
    /// if stored as ints.
    /// </summary>
    public enum FileStatusEnum
    {
        /// <summary>
        /// 待下载
        /// </summary>
        WaitForDownload = 0, // 只有消息合成时有可能进入

        /// <summary>
        /// 正在下载
        /// </summary>
        Downloading,

        /// <summary>
        /// 下载失败
        /// </summary>
        DownloadFailed,

        /// <summary>
        /// 下载成功
        /// </summary>
        DownloadSuccessed,

        Overdue,

        /// <summary>
        /// 正在上传
        /// </summary>
        Uploading,

        /// <summary>
        /// 上传失败
        /// </summary>
        UploadFailed,

        /// <summary>
        /// 上传成功
        /// </summary>
        UploadSuccessed,

        // Used by the other parts.
        None,
        Wait,
        Cancel,
        Fail,
        Success,
        NotSend,
        Processing,
        PostProcessing,
        Verifying,
        FILE_PENDING_SEND,
        FILE_UNKOWN
    }
}
