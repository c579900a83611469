using Zaldato.CommonLog;
using cppcli_titancpp;

namespace Zaldato.DataCore.Downloader.AVSignal
{
    /// <summary>
    /// Logs the address and login failures of the media link.
    /// </summary>
    internal class MediaEventImpl : cppcli_titancpp.MediaEventListener
    {
        public override void OnAddrRequestFail(int errCode)
        {
            LogHelper.Error("media address request failed: " + errCode);
        }

        public override void OnLoginFail(int errCode)
        {
            LogHelper.Error("media login failed: " + errCode);
        }
    }
}
