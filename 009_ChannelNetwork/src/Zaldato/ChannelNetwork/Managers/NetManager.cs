using System;
using System.Net.NetworkInformation;
using Zaldato.ChannelNetwork.Config;
using Zaldato.ChannelNetwork.Helper;
using Zaldato.CommonLog;

namespace Zaldato.ChannelNetwork.Managers
{
    /// <summary>
    /// Watches whether this machine has a network and tells the connection when that changes.
    /// </summary>
    internal class NetManager
    {
        /// <summary>
        /// Single shared instance, created lazily on first access.
        /// </summary>
        private static readonly Lazy<NetManager> lazy = new Lazy<NetManager>(() => new NetManager());

        internal static NetManager Instance => lazy.Value;

        /// <summary>
        /// Raised with the new state when the network comes or goes.
        /// </summary>
        internal event Action<bool> NetworkChanged;

        internal bool IsNetworkAvailable { get; private set; }

        private NetManager()
        {
            IsNetworkAvailable = NetworkInterface.GetIsNetworkAvailable();
            NetworkChange.NetworkAvailabilityChanged += (sender, e) =>
            {
                if (e.IsAvailable == IsNetworkAvailable)
                    return;
                IsNetworkAvailable = e.IsAvailable;
                LogHelper.Info("network available: " + e.IsAvailable);
                NetworkChanged?.Invoke(e.IsAvailable);
            };
        }
    }
}
