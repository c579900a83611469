using cppcli_titancpp;

namespace Zaldato.DataCore.Downloader.AVSignalingProtoX
{
    /// <summary>
    /// Receives the raw response bytes; it returns an int status to the native caller.
    /// </summary>
    public delegate int ResponseHandler(byte[] data);

    /// <summary>
    /// Send parameters handed to the native layer for each request.
    /// </summary>
    internal class MediaSendParamsImpl : cppcli_titancpp.SendParams
    {
        private bool ju = false;
    }
}
