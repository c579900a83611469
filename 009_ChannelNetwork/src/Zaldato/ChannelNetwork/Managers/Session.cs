using System;
using System.Net.Http;
using Zaldato.ZalteLio;
using Zaldato.ChannelNetwork.Base;
using Zaldato.ChannelNetwork.Connection;
using Zaldato.ChannelNetwork.Helper;
using Zaldato.CommonHelper;
using Zaldato.CommonLog;
using Zaldato.DataModel;

namespace Zaldato.ChannelNetwork.Managers
{
    internal class Session
    {
        /// <summary>
        /// Single session instance, created lazily on first access and shared by callers.
        /// </summary>
        private static readonly Lazy<Session> lazy;
    }
}
