/*
 * Keeps a host replacement map taken from a DNS response and applies it to URIs. Update builds a
 * new map and swaps it in under a lock. ResolveUri reads the map under the same lock and rewrites
 * the URI through StatisticHostReplacement when its host has an entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zaldato.CommonLog;
using Zaldato.DataModel.NetModel;

namespace Zaldato.ZalteLio
{
    internal sealed class StatisticHostResolver : IStatisticHostResolver
    {
        private readonly object sync = new object();
        /// <summary>
        /// Update replaces the map as a whole and never modifies it in place, so a lookup sees one
        /// complete map. Keys are compared ordinally, so host case must match exactly.
        /// </summary>
        private Dictionary<string, string> domainMap = new Dictionary<string, string>(StringComparer.Ordinal);

        internal void Update(ZaldatoDnsResponse response)
        {
            // Entries with a blank key or value are skipped, and a repeated key keeps its last
            // value. A null response or map empties the replacement map.
            var replacements = new Dictionary<string, string>(StringComparer.Ordinal);
            if (response != null && response.DomainMap != null)
            {
                foreach (var replacement in response.DomainMap)
                    if (!string.IsNullOrWhiteSpace(replacement.Key)
                        && !string.IsNullOrWhiteSpace(replacement.Value))
                        replacements[replacement.Key] = replacement.Value;
            }

            lock (sync)
            {
                domainMap = replacements;
            }
            LogHelper.Info(string.Format("[ZensalioStat] DNS host replacement map updated, count={0}", replacements.Count));
            if (replacements.Count > 0)
                LogHelper.Debug("[ZensalioStat] DNS host replacements: " + string.Join(", ",
                    replacements.Select(item => item.Key + "->" + item.Value)));
        }

        /// <summary>
        /// Returns the URI unchanged when its host has no entry. originalUri must not be null,
        /// because its Host is read directly.
        /// </summary>
        public Uri ResolveUri(Uri originalUri)
        {
            Uri result = originalUri;
            string newHost;
            lock (sync)
            {
                domainMap.TryGetValue(originalUri.Host, out newHost);
            }
            if (!string.IsNullOrWhiteSpace(newHost))
            {
                string error;
                if (StatisticHostReplacement.TryReplace(originalUri, newHost, out result, out error))
                    LogHelper.Debug("[ZensalioStat] Replaced statistic host " + originalUri.Authority
                        + "->" + result.Authority);
                else
                    LogHelper.Warn("[ZensalioStat] Ignore invalid replacement host: " + error);
            }
            return result;
        }
    }
}
