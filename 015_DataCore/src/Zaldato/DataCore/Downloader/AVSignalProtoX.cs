/*
 * Listens to native media link state changes and reconnects after a loss, with a limited number of
 * tries. Under the lock, a connected state resets the try count. A lost state that finds the count
 * below MAX_RETRY_TIMES increments it. Any other state, or a spent count, does nothing. The
 * reconnect call is made only after the lock has been released.
 */
using Zaldato.CommonHelper;
using Zaldato.DataCore.Downloader.AVSignal;
using Zaldato.DataCore.Downloader.AVSignalingProtoX;
using cppcli_titancpp;

namespace Zaldato.DataCore.Downloader
{
    class AVSignalProtoX : cppcli_titancpp.MediaStateListener
    {
        private readonly MediaEnvironmentInfoImpl environmentInfoImpl;
        private readonly MediaSeqParseImpl seqParseImpl;
        private readonly MediaAddressImpl addressImpl;
        private readonly MediaAuthInfoImpl authInfoImpl;
        private readonly MediaEventImpl mediaEventImpl;

        private readonly object _lock = new object();

        private int tryConnectTimes = 0;
        private static readonly int MAX_RETRY_TIMES;

        private readonly cppcli_titancpp.MediaProtoX mediaProtoX;

        /// <summary>
        /// A connected link (2) clears the count; a lost one (0) connects again until the count
        /// reaches MAX_RETRY_TIMES.
        /// </summary>
        public override void OnStateChange(bool isLongLink, int newState)
        {
            lock (_lock)
            {
                if (newState == 2)
                {
                    tryConnectTimes = 0;
                    return;
                }
                // Example: with a limit of 3, three lost states in a row start three reconnects,
                // and the fourth returns here until a connected state resets the count.
                if (newState != 0 || tryConnectTimes >= MAX_RETRY_TIMES)
                {
                    return;
                }
                tryConnectTimes++;
            }
            // The count has already been incremented by this point, even when mediaProtoX is null
            // and the call is skipped.
            mediaProtoX?.StartAndKeepConnected();
        }
    }
}
