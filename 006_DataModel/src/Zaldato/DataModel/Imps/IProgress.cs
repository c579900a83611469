namespace Zaldato.DataModel.Imps
{
    /// <summary>
    /// 下载进度
    /// </summary>
    internal interface IProgress
    {
        /// <summary>
        /// 下载进度
        /// </summary>
        int DownloadProgress { get; set; }

        /// <summary>
        /// 是否正在下载
        /// </summary>
        bool IsDownloading { get; }

        /// <summary>
        /// 是否已下载
        /// </summary>
        bool IsDownloaded { get; }

        /// <summary>
        /// 是否为文件
        /// </summary>
        bool IsFile { get; }
    }
}
