using Zaldato.ZalteLio;
using Zaldato.ChannelNetwork.Base;
using Zaldato.ChannelNetwork.Managers;
using Zaldato.CommonHelper;
using Zaldato.CommonLog;

namespace Zaldato.ChannelNetwork.Connection.Stat
{
    /// <summary>
    /// Reports mismatches under its own log id, sending through the shared stats helper.
    /// </summary>
    internal class MismatchDcsStatHelper
    {
        private const string LOG_ID_MISMATCH_DCS = "05808083";

        private readonly StatsHelper statsHelper;
    }
}
