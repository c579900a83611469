namespace Zaldato.DataCore.Downloader
{
    using System;

    /// <summary>
    /// The photo-store downloader that Market hands out; its callers use only the instance.
    /// </summary>
    public class PixelDownloader
    {
        static readonly Lazy<PixelDownloader> lazy = new Lazy<PixelDownloader>(() => new PixelDownloader());

        internal static PixelDownloader Instance { get { return lazy.Value; } }

        private PixelDownloader()
        {
        }
    }
}
