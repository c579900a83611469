using Zaldato.CommonHelper;
using Zaldato.ChannelNetwork.Utils;
using Zaldato.DataCore.Downloader.AVSignal;
using Zaldato.DataCore.Downloader.AVSignalingProtoX;
using Newtonsoft.Json.Nimo;
using cppcli_titancpp;

namespace Zaldato.DataCore.Downloader
{
    /// <summary>
    /// Listens for media state changes and owns the provider objects and MediaProtoX instance that
    /// the signalling connection uses.
    /// </summary>
    class AVSignalProtoX : cppcli_titancpp.MediaStateListener
    {
        private readonly MediaEnvironmentInfoImpl environmentInfoImpl;
        private readonly MediaSeqParseImpl seqParseImpl;
        private readonly MediaAddressImpl addressImpl;
        private readonly MediaAuthInfoImpl authInfoImpl;
        private readonly MediaEventImpl mediaEventImpl;

        private readonly object _lock = new object();

        /// <summary>
        /// Counts connection attempts; the lock guards it against concurrent callbacks, and
        /// MAX_RETRY_TIMES caps it.
        /// </summary>
        private int tryConnectTimes = 0;
        private static readonly int MAX_RETRY_TIMES;

        private readonly cppcli_titancpp.MediaProtoX mediaProtoX;
    }
}
