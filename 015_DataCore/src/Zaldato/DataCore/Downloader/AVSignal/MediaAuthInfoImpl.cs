/*
 * Gives the native media engine the user id and session id, reading both again on every getter
 * call rather than caching them.
 */
using Zaldato.ChannelNetwork;
using Zaldato.DataCommon;
using cppcli_titancpp;

namespace Zaldato.DataCore.Downloader.AVSignal
{
    class MediaAuthInfoImpl : cppcli_titancpp.MediaAuthInfoProvider
    {
        private string _uid;
        private string _ssid;
        /// <summary>
        /// Both getters share this lock, so one getter's Refresh and read cannot interleave with
        /// the other's.
        /// </summary>
        private readonly object _lock = new object();

        public override string GetUid()
        {
            lock (_lock)
            {
                Refresh();
                return _uid;
            }
        }

        public override string GetSSID()
        {
            lock (_lock)
            {
                Refresh();
                return _ssid;
            }
        }

        /// <summary>
        /// Takes the signed-in user and the current session together.
        /// </summary>
        private void Refresh()
        {
            // Uid becomes null when no user is signed in.
            _uid = ZALDATO.Instance.User?.Uid;
            _ssid = NetMarket.Instance.GetSSID();
        }
    }
}
