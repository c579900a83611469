using Zaldato.ZalteLio;
using Zaldato.ChannelNetwork.Utils;
using cppcli_titancpp;

namespace Zaldato.DataCore.Downloader.AVSignal
{
    class MediaAuthInfoImpl : cppcli_titancpp.MediaAuthInfoProvider
    {
        /// <summary>
        /// User and session ids are read and written under _lock, so callers never see a mismatched
        /// pair.
        /// </summary>
        private string _uid;
        private string _ssid;
        private readonly object _lock = new object();
    }
}
