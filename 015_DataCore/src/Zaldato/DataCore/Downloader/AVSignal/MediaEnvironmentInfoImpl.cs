using cppcli_titancpp;

namespace Zaldato.DataCore.Downloader.AVSignal
{
    /// <summary>
    /// Environment details for the media engine. A desktop has no mobile operator, and the Wi-Fi
    /// name is not read, so both are empty.
    /// </summary>
    internal class MediaEnvironmentInfoImpl : cppcli_titancpp.MediaEnvironmentInfoProvider
    {
        public override string GetNetworkOperator()
        {
            return string.Empty;
        }

        public override string GetWifiSSID()
        {
            return string.Empty;
        }
    }
}
