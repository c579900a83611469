/*
 * Adapts the native JSON request callback to two C# delegates. A response's data bytes go to the
 * response handler, and its int result is passed back to the engine. An error code is first logged
 * as a warning and then handed to the error handler.
 */
using cppcli_titancpp;
using CommonLogHelper = Zaldato.CommonLog.LogHelper;

namespace Zaldato.DataCore.Downloader.AVSignalingProtoX
{
    public delegate void ErrorHandler(int errorCode);

    internal class MediaCallback : cppcli_titancpp.JSONDelegate
    {
        private readonly ResponseHandler _responseHandler;
        private readonly ErrorHandler _errorHandler;

        public MediaCallback(ResponseHandler responseHandler, ErrorHandler errorHandler)
        {
            _responseHandler = responseHandler;
            _errorHandler = errorHandler;
        }

        public override int OnResponse(JSONResponse response)
        {
            // Returns 0 when no handler is set. A null response passes null data to the handler.
            return _responseHandler?.Invoke(response?.Data) ?? 0;
        }

        public override void OnError(int errorCode)
        {
            CommonLogHelper.Warn("media request failed: " + errorCode);
            _errorHandler?.Invoke(errorCode);
        }
    }
}
