namespace Zaldato.ChannelNetwork.Connection
{
    /// <summary>
    /// What the last connect told: the server address, and whether the server started a new session
    /// (ResetDispatcher) or refused the kept sign-in (IsSignOff).
    /// </summary>
    public class ConnectionData
    {
        public string Host { get; set; }

        /// <summary>
        /// True when the server address is on this machine (the local environment).
        /// </summary>
        public bool IsLocalHost { get; set; }

        public bool ResetDispatcher { get; set; }

        public bool IsSignOff { get; set; }
    }
}
