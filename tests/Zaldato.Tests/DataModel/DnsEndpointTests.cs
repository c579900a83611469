using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Zaldato.DataModel.NetModel;
using Xunit;

namespace Zaldato.Tests.DataModel
{
    public class DnsEndpointTests
    {
        private const long Now = 10_000_000;

        private static ZaldatoDNSEndpoint Tcp(string name, long ageMs) => new ZaldatoDNSEndpoint(name, new List<int> { 443 }, 60_000, "s", Now - ageMs);

        private static ZaldatoDNSHttpEndpoint Http(string host, long ageMs) =>
            ZaldatoDNSHttpEndpoint.fromJson(JObject.Parse("{\"domain\":\"" + host + ".example\",\"host\":\"" + host + "\",\"ttl\":60,\"time\":" + (Now - ageMs) + "}"));

        [Fact]
        public void EndpointsAreChosenByValidityPriorityAndParallelChannel()
        {
            var a = Tcp("tcp-a", 1000);
            var expired = Tcp("tcp-old", 120_000);
            var c = Tcp("tcp-c", 0);
            var h = Http("lp-h", 1000);
            var ncParams = new NCParams("ab", new JObject());
            var response = new ZaldatoDnsResponse("eu", 0, new List<ZaldatoDNSEndpoint> { a, expired, c }, "imodns", Now,
                new List<string> { "http-lp", "tcp" }, new List<string> { "tcp" }, new List<ZaldatoDNSHttpEndpoint> { h }, ncParams: ncParams);

            var plain = response.getPoints(Now);
            Assert.Equal(new[] { a, c }, plain.Select(p => p.EndPoint));
            Assert.All(plain, p => Assert.Equal("imodns", p.AddrSource));
            Assert.Same(ncParams, plain[0].NCParams);

            // Priority order http-lp then tcp; candidate i is paired with the i-th valid tcp endpoint.
            var prior = response.getPointsWithPrior(Now);
            Assert.Equal(new ZaldatoDNSEndpoint[] { h, a, c }, prior.Select(p => p.EndPoint));
            Assert.Equal(new[] { a }, prior[0].ParallelEndPoints);
            Assert.Equal(new[] { c }, prior[1].ParallelEndPoints);
            Assert.Empty(prior[2].ParallelEndPoints);
        }

        [Fact]
        public void WithoutValidEndpointsOrPriorityTheDefaultsApply()
        {
            var response = new ZaldatoDnsResponse("eu", 0, new List<ZaldatoDNSEndpoint> { Tcp("tcp-old", 120_000) }, "cache", Now, null, null, null);
            Assert.Null(response.getPoints(Now));
            Assert.Empty(response.getPointsWithPrior(Now));

            var b = Tcp("tcp-b", 0);
            var tcpOnly = new ZaldatoDnsResponse("eu", 0, new List<ZaldatoDNSEndpoint> { b }, "cache", Now, null, null, new List<ZaldatoDNSHttpEndpoint> { Http("lp", 0) });
            var points = tcpOnly.getPointsWithPrior(Now);
            Assert.Same(b, Assert.Single(points).EndPoint);
            Assert.Empty(points[0].ParallelEndPoints);
        }

        [Fact]
        public void HttpEndpointFromJsonAppliesDefaultsAndRejectsEntriesWithoutAnyDomain()
        {
            var h = Http("lp-h", 0);
            Assert.True(h.isHttps());
            Assert.Equal(3 * 60 * 1000, h.keepAliveInterval);
            Assert.Equal(-1, h.connectionTimeout);
            Assert.Empty(h.domainIps);
            Assert.True(h.IsValid(Now + 59_000));
            Assert.False(h.IsValid(Now + 60_000));

            Assert.Null(ZaldatoDNSHttpEndpoint.fromJson(JObject.Parse("{\"host\":\"h\"}")));
            var fake = ZaldatoDNSHttpEndpoint.fromJson(JObject.Parse("{\"fake_domain\":\"f.example\",\"fake_host\":\"f\",\"fake_domain_ips\":[\"one\"]}"));
            Assert.Equal("f.example", fake.fakeDomain);
            Assert.Equal(new[] { "one" }, fake.fakeDomainIps);
        }
    }
}
