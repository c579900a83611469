using System.Collections.Generic;
using Zaldato.ZalteLio;
using Zaldato.CommonHelper;

namespace Zaldato.ChannelNetwork.Connection.Stat
{
    /// <summary>
    /// Sends one connection statistic (event id and fields, with the network type added) to ZalteLio.
    /// </summary>
    internal class StatsHelper
    {
        internal void Report(string eventId, Dictionary<string, string> fields)
        {
            fields["net_type"] = Utils.CurrentNetworkType();
            ZalteLioManager.Instance.ReadyReport(eventId, fields, false);
        }
    }
}
