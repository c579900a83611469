namespace Zaldato.DataCore.Downloader
{
    using System;

    /// <summary>
    /// The https downloader that Market hands out; its callers use only the instance, and the
    /// in-memory downloads go through HttpsDownloaderV2.
    /// </summary>
    public class HttpsDownloader
    {
        static readonly Lazy<HttpsDownloader> lazy = new Lazy<HttpsDownloader>(() => new HttpsDownloader());

        internal static HttpsDownloader Instance { get { return lazy.Value; } }

        private HttpsDownloader()
        {
        }
    }
}
