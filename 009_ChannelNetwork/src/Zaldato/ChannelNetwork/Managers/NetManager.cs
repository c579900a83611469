using System;
using System.Net.NetworkInformation;
using Zaldato.AppCenterHelper;
using Zaldato.ChannelNetwork.Config;
using Zaldato.ChannelNetwork.Helper;
using Zaldato.CommonLog;

namespace Zaldato.ChannelNetwork.Managers
{
    internal class NetManager
    {
        /// <summary>
        /// Single shared instance, created lazily on first access.
        /// </summary>
        private static readonly Lazy<NetManager> lazy;
    }
}
