/*
 * Accumulates reply counts and latencies for one channel and request name, then flattens them into
 * report fields. Add counts every reply and sorts the successful ones into five latency buckets,
 * each keeping a count and a running total. ToFields turns each bucket into a count and an integer
 * average.
 */
using System.Collections.Generic;
using Zaldato.DataCommon;
using Newtonsoft.Json;

namespace Zaldato.ChannelNetwork.Connection.Stat
{
    public class ProtoStatCollector
    {
        private string channelId;
        private string protoUriStr;
        private string merTag;
        /// <summary>
        /// Set by the first Add; a collector that has had no Add has nothing to report.
        /// </summary>
        private bool started;
        private ushort totalCount;
        private ushort failTotalCount;
        private ushort countDistA;
        private ushort countDistB;
        private ushort countDistC;
        private ushort countDistD;
        private ushort countDistE;
        private ulong distATotal;
        private ulong distBTotal;
        private ulong distCTotal;
        private ulong distDTotal;
        private ulong distETotal;

        public ProtoStatCollector(string channelId, string protoUriStr, string merTag)
        {
            this.channelId = channelId;
            this.protoUriStr = protoUriStr;
            this.merTag = merTag;
        }

        public bool Started => started;

        /// <summary>
        /// Counts one reply by its cost in ms; buckets A to E hold up to 100, 300, 1000, 3000 ms and more.
        /// </summary>
        public void Add(double costMs, bool success)
        {
            started = true;
            totalCount++;
            // Failures only add to the total and fail counts; their cost is not put in a bucket.
            if (!success)
            {
                failTotalCount++;
                return;
            }
            // Negative costs clamp to 0 and the cast drops the fraction, so 250.7 becomes 250 and
            // lands in bucket B.
            var cost = (ulong)System.Math.Max(0, costMs);
            if (cost <= 100) { countDistA++; distATotal += cost; }
            else if (cost <= 300) { countDistB++; distBTotal += cost; }
            else if (cost <= 1000) { countDistC++; distCTotal += cost; }
            else if (cost <= 3000) { countDistD++; distDTotal += cost; }
            else { countDistE++; distETotal += cost; }
        }

        public Dictionary<string, string> ToFields()
        {
            return new Dictionary<string, string>
            {
                ["channel"] = channelId,
                ["uri"] = protoUriStr,
                ["mer_tag"] = merTag,
                ["total"] = totalCount.ToString(),
                ["fail"] = failTotalCount.ToString(),
                ["dist"] = JsonConvert.SerializeObject(new[]
                {
                    new[] { countDistA, Average(distATotal, countDistA) },
                    new[] { countDistB, Average(distBTotal, countDistB) },
                    new[] { countDistC, Average(distCTotal, countDistC) },
                    new[] { countDistD, Average(distDTotal, countDistD) },
                    new[] { countDistE, Average(distETotal, countDistE) }
                })
            };
        }

        private static ulong Average(ulong total, ushort count)
        {
            // Integer division, with 0 for an empty bucket: a total of 151 over 2 replies gives
            // 75.
            return count == 0 ? 0 : total / count;
        }
    }
}
