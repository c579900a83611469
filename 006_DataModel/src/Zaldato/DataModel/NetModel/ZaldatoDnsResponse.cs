/*
 * Holds one parsed DNS reply: region, AskAgainMs, TCP endpoints, HTTP endpoints, channel order
 * lists, domain and CDN maps, and NCParams. getPoints and getPointsWithPrior turn it into
 * ZaldatoDNSEndpointWithAddrSource entries stamped with AddrSource and NCParams. Both keep only
 * endpoints whose IsValid accepts the caller's timestamp. getPointsWithPrior orders endpoints by
 * the Prior channel list and pairs each one with the same-index endpoints of the ParallelChannels
 * lists.
 */
using System.Collections.Generic;
using System.Linq;
using Zaldato.CommonHelper;
using Newtonsoft.Json.Linq;


namespace Zaldato.DataModel.NetModel
{
    /// <summary>
    /// Bundles an AB tag with extension JSON; the constructor deep-clones Exts, so later edits to
    /// the caller's object do not reach it.
    /// </summary>
    public sealed class NCParams
    {
        public string AbTag { get; private set; }
        public JObject Exts { get; private set; }


        public NCParams(string abTag, JObject exts)
        {
            this.AbTag = abTag;
            this.Exts = exts == null ? null : (JObject)exts.DeepClone();
        }
    }


    public class ZaldatoDnsResponse
    {
        public string Region { get; private set; }

        public long AskAgainMs { get; private set; }

        public IList<ZaldatoDNSEndpoint> IPs { get; private set; }

        //raw httplp endpoints
        public IList<string> Prior { get; private set; }

        public IList<string> ParallelChannels { get; private set; }

        public IList<ZaldatoDNSHttpEndpoint> Httplps { get; private set; }

        public NCParams NCParams { get; private set; }

        public IDictionary<string, string> DomainMap { get; private set; }

        public IList<ZaldatoDNSCdnConfig> CdnConfigs { get; private set; }

        /// <summary>
        /// Unlike the other properties it can be set after construction, and it is copied into
        /// every entry the point methods build.
        /// </summary>
        public string AddrSource { get; set; }

        public long CreatedAt { get; private set; }

        public ZaldatoDnsResponse(string region, long askAgainMs, IList<ZaldatoDNSEndpoint> ips, string addrSource, long createdAt, IList<string> prior, IList<string> parallelChannels, IList<ZaldatoDNSHttpEndpoint> httplps, IDictionary<string, string> domainMap = null, IList<ZaldatoDNSCdnConfig> cdnConfigs = null, NCParams ncParams = null)
        {
            this.Region = region;
            this.AskAgainMs = askAgainMs;
            this.IPs = ips;
            this.AddrSource = addrSource;
            this.CreatedAt = createdAt;
            // A non-positive createdAt is replaced by the current TimeHelper timestamp.
            if (createdAt <= 0)
            {
                this.CreatedAt = TimeHelper.GetTimeStamp();
            }
            else
            {
                this.CreatedAt = createdAt;
            }
            this.Prior = prior;
            this.ParallelChannels = parallelChannels;
            this.Httplps = httplps;
            this.DomainMap = domainMap;
            this.CdnConfigs = cdnConfigs;
            this.NCParams = ncParams;
        }

        /// <summary>
        /// Wraps each valid IP endpoint on its own, with no parallel list, and returns null rather
        /// than an empty list when none are valid.
        /// </summary>
        public List<ZaldatoDNSEndpointWithAddrSource> getPoints(long currentTs)
        {
            List<ZaldatoDNSEndpoint> validIPs = new List<ZaldatoDNSEndpoint>();
            foreach (var ip in IPs)
            {
                if (ip.IsValid(currentTs))
                {
                    validIPs.Add(ip);
                }
            }
            if (validIPs.Count > 0)
            {
                List<ZaldatoDNSEndpointWithAddrSource> ret = new List<ZaldatoDNSEndpointWithAddrSource>();
                foreach (var endPoint in validIPs)
                {
                    ret.Add(new ZaldatoDNSEndpointWithAddrSource(AddrSource, endPoint, default(List<ZaldatoDNSEndpoint>), this.NCParams));
                }
                return ret;
            }
            return null;
        }

        /// <summary>
        /// raw endpoints with prior
        /// </summary>
        /// <param name="currentTs"></param>
        /// <returns></returns>
        public List<ZaldatoDNSEndpointWithAddrSource> getPointsWithPrior(long currentTs)
        {
            IList<ZaldatoDNSEndpoint> tcpPriorChannels = IPs.Where(x => x.IsValid(currentTs)).ToList();

            // A null Httplps simply yields no HTTP endpoints.
            IList<ZaldatoDNSEndpoint> httpPriorChannels = new List<ZaldatoDNSEndpoint>(Httplps == null ? 0 : Httplps.Count);
            if (Httplps != null)
            {
                foreach (var endPoint in Httplps)
                {
                    if (endPoint.IsValid(currentTs))
                    {
                        httpPriorChannels.Add(endPoint);
                    }
                }
            }

            // With no Prior order given, only TCP endpoints are used.
            var prior = (Prior == null) ? new List<string>() : Prior;
            if (prior.Count <= 0)
            {
                prior.Add("tcp");
            }

            var parallelChannelOrder = ParallelChannels;
            var addrSource = AddrSource;

            //1. prior
            List<ZaldatoDNSEndpoint> endPointsWithPrior = new List<ZaldatoDNSEndpoint>();
            // Unknown channel names are skipped, and a name listed twice adds its endpoints twice.
            foreach (var channel in prior)
            {
                if (channel == "tcp")
                {
                    endPointsWithPrior.AddRange(tcpPriorChannels);
                }
                else if (channel == "http-lp")
                {
                    endPointsWithPrior.AddRange(httpPriorChannels);
                }
            }

            //2. parallel channels
            List<IList<ZaldatoDNSEndpoint>> parallelChannelLists = new List<IList<ZaldatoDNSEndpoint>>();
            // Each parallel entry refers to the same filtered list used for the main order, so an
            // endpoint can appear both as a main point and as another's parallel.
            if (parallelChannelOrder != null && parallelChannelOrder.Count > 0)
            {
                foreach (var channel in parallelChannelOrder)
                {
                    if (channel == "tcp")
                    {
                        parallelChannelLists.Add(tcpPriorChannels);
                    }
                    else if (channel == "http-lp")
                    {
                        parallelChannelLists.Add(httpPriorChannels);
                    }
                }
            }

            List<ZaldatoDNSEndpointWithAddrSource> ret = new List<ZaldatoDNSEndpointWithAddrSource>();
            // Entry i gets the i-th endpoint of every parallel channel long enough. E.g. Prior
            // http-lp,tcp with valid H0 and T0,T1, and ParallelChannels tcp, gives H0 with [T0],
            // T0 with [T1], and T1 with [].
            for (int i = 0; i < endPointsWithPrior.Count; i++)
            {
                var endPoint = endPointsWithPrior[i];
                List<ZaldatoDNSEndpoint> parallelEps = new List<ZaldatoDNSEndpoint>();
                foreach (var channel in parallelChannelLists)
                {
                    if (i < channel.Count())
                        parallelEps.Add(channel[i]);
                }
                ret.Add(new ZaldatoDNSEndpointWithAddrSource(addrSource, endPoint, parallelEps, this.NCParams));
            }
            // Unlike getPoints, this returns an empty list when nothing is valid.
            return ret;
        }
    }
}
