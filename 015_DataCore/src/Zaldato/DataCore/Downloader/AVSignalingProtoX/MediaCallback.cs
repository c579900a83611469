using JsonFxHelper;
using cppcli_titancpp;
using CommonLogHelper = Zaldato.CommonLog.CommonLogManager;

namespace Zaldato.DataCore.Downloader.AVSignalingProtoX
{
    /// <summary>
    /// Receives the integer error code that the native layer reports for a failed request.
    /// </summary>
    public delegate void ErrorHandler(int errorCode);

    /// <summary>
    /// Wraps a response handler and an error handler so one native JSON callback can route success
    /// and failure separately.
    /// </summary>
    internal class MediaCallback : cppcli_titancpp.JSONDelegate
    {
        private readonly ResponseHandler _responseHandler;
        private readonly ErrorHandler _errorHandler;
    }
}
