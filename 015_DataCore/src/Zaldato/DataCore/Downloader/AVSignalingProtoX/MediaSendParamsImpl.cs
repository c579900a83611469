/*
 * Describes to the native engine how a media request is sent, using fixed answers only. Also
 * declares the delegate that receives a response's raw bytes and returns an int to the engine.
 */
using cppcli_titancpp;

namespace Zaldato.DataCore.Downloader.AVSignalingProtoX
{
    /// <summary>
    /// The value returned here is passed back to the native engine by MediaCallback.OnResponse.
    /// </summary>
    public delegate int ResponseHandler(byte[] data);

    internal class MediaSendParamsImpl : cppcli_titancpp.SendParams
    {
        private bool ju = false;

        // Every request is authenticated and answered; the rest keeps the engine's defaults.
        public override bool CanEarlySend() { return false; }
        public override bool NeedAuth() { return true; }
        public override bool HasResponse() { return true; }
        public override bool NeedPreSend() { return false; }
        public override bool QuickResend() { return false; }
        public override bool IsCustomTimeout() { return false; }
        /// <summary>
        /// Each IsCustom flag here is false, so every zero value is paired with a flag saying no
        /// custom value is set.
        /// </summary>
        public override int GetTimeout() { return 0; }
        public override bool IsCustomResendCount() { return false; }
        public override int GetResendCount() { return 0; }
        public override bool IsCustomPriority() { return false; }
        public override int GetPriority() { return 0; }
        public override bool IsCustomSendChannel() { return false; }
        public override int GetSendChannel() { return 0; }
    }
}
