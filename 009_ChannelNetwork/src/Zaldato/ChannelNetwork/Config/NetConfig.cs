using Zaldato.DataCommon;

namespace Zaldato.ChannelNetwork.Config
{
    /// <summary>
    /// Where the messenger server is and how long the connection waits for it.
    /// </summary>
    internal static class NetConfig
    {
        /// <summary>
        /// Seconds the server may hold a long-poll open before answering with no pushes.
        /// </summary>
        internal const int PollWaitSeconds = 25;
        internal const int ConnectTimeoutSeconds = 10;
        internal const int RequestTimeoutSeconds = 30;

        /// <summary>
        /// Reconnect delays double from the first to the last after each failed attempt.
        /// </summary>
        internal const int RetryFirstMs = 1000;
        internal const int RetryLastMs = 30000;

        /// <summary>
        /// host:port of the server, read on each request so a changed setting takes effect at once.
        /// </summary>
        internal static string Host
        {
            get { return ApplicationSettings.Instance.BackendHostName; }
        }

        internal static bool IsLocalHost(string host)
        {
            return host.StartsWith("127.") || host.StartsWith("localhost") || host.StartsWith("[::1]");
        }
    }
}
