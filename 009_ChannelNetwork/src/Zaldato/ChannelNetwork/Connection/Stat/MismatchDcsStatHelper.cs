/*
 * Compares the region that an address lookup returned with the data centre the connection reached
 * and, when they differ, logs a warning and sends one stat event; it runs on the caller's thread.
 */
using System.Collections.Generic;
using Zaldato.ZalteLio;
using Zaldato.ChannelNetwork.Managers;
using Zaldato.CommonHelper;
using Zaldato.CommonLog;

namespace Zaldato.ChannelNetwork.Connection.Stat
{
    internal class MismatchDcsStatHelper
    {
        private const string LOG_ID_MISMATCH_DCS = "05808083";

        private readonly StatsHelper statsHelper;

        internal MismatchDcsStatHelper(StatsHelper statsHelper)
        {
            this.statsHelper = statsHelper;
        }

        /// <summary>
        /// Reports when the data centre the connection reached is not the region the address lookup gave.
        /// </summary>
        internal void Check(string dnsRegion, string connectedDc)
        {
            // Nothing is reported when either value is missing. The comparison is ordinal and
            // case-sensitive, so "A" and "a" count as different.
            if (string.IsNullOrEmpty(dnsRegion) || string.IsNullOrEmpty(connectedDc) || dnsRegion == connectedDc)
                return;
            LogHelper.Warn("connected dc " + connectedDc + " is not the dns region " + dnsRegion);
            statsHelper.Report(LOG_ID_MISMATCH_DCS, new Dictionary<string, string> { ["dns_region"] = dnsRegion, ["dc"] = connectedDc });
        }
    }
}
