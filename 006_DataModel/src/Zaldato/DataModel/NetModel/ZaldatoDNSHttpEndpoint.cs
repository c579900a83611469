/*
 * Describes an HTTP endpoint from the DNS reply. It holds a main domain and host, an alternate
 * fake domain and host, their IP lists, and connection settings. fromJson reads the server's
 * snake_case JSON, converts the ttl, fills defaults for unset numbers, and returns null when
 * neither host pair is usable. The constructor stores the values in public fields and passes ttl,
 * session prefix and creation time to the base endpoint.
 */
using Zaldato.CommonHelper;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;


namespace Zaldato.DataModel.NetModel
{
    public class ZaldatoDNSHttpEndpoint : ZaldatoDNSEndpoint
    {
        //后端下发
        //httplp
        public string domain;
        /// <summary>
        /// Public mutable fields holding the server values as given, after the defaults applied in
        /// fromJson.
        /// </summary>
        public string host;
        public long keepAliveInterval;
        public long connectionTimeout;
        public string httpClientType;
        public List<string> domainIps;
        public string tlsTag; //为了和本地保留的tlsTag区别，需要一个新的key
        public int extType;
        public string fakeDomain;
        public string fakeHost;
        public List<string> fakeDomainIps;


        /// <summary>
        /// Every instance reports HTTPS, whatever its fields hold.
        /// </summary>
        public override bool isHttps()
        {
            return true;
        }

        /// <summary>
        /// The base receives an empty string and an empty int list; only ttl, session prefix and
        /// creation time come from the caller.
        /// </summary>
        public ZaldatoDNSHttpEndpoint(string host, string domain, string sessionPrefix, long ttl, long creationTime, long keepAliveInterval, long connectionTimeout, string httpClientType, List<string> domainIps, string tlsTag, int extType, string fakeDomain, string fakeHost, List<string> fakeDomainIps) : base("", new List<int>(), ttl, sessionPrefix, creationTime)
        {
            this.host = host;
            this.domain = domain;
            this.keepAliveInterval = keepAliveInterval;
            this.connectionTimeout = connectionTimeout;
            this.httpClientType = httpClientType;
            this.domainIps = domainIps;
            this.tlsTag = tlsTag;
            this.extType = extType;
            this.fakeDomain = fakeDomain;
            this.fakeHost = fakeHost;
            this.fakeDomainIps = fakeDomainIps;
        }

        public static ZaldatoDNSHttpEndpoint fromJson(JToken json)
        {
            string domain = json.Value<string>("domain");
            string host = json.Value<string>("host");
            // ts 换算
            long ttl = json.Value<long>("ttl") * 1000;
            string sessionPrefix = json.Value<string>("session_prefix");
            long time = json.Value<long>("time");
            // A missing or non-positive time is replaced by the current TimeHelper timestamp, so
            // the endpoint's age counts from parsing.
            if (time <= 0)
            {
                time = TimeHelper.GetTimeStamp();
            }
            long keepAliveInterval = json.Value<long>("keepalive_interval");
            // Zero means unset and becomes 180000, which is 3 * 60 * 1000.
            if (keepAliveInterval == 0)
            {
                keepAliveInterval = 3 * 60 * 1000; //3 min
            }
            long connectionTimeout = json.Value<long>("connection_timeout");
            // Zero becomes -1.
            if (connectionTimeout == 0)
            {
                connectionTimeout = -1;
            }

            string httpClientType = json.Value<string>("http_client_type");
            var tmpDomainIps = json.Value<JArray>("domain_ips");
            List<string> domainIps = new List<string>();
            // Absent or empty domain_ips leaves an empty list, so domainIps is never null;
            // fakeDomainIps below follows the same rule.
            if (tmpDomainIps != null && tmpDomainIps.Count > 0)
            {
                domainIps = tmpDomainIps.ToObject<List<string>>();
            }
            
            string tlsTag = json.Value<string>("tls_tag");
            // 后端下发序列化下划线，区分于本地驼峰格式序列化
            int extType = json.Value<int>("ext_type");

            string fakeDomain = json.Value<string>("fake_domain");
            string fakeHost = json.Value<string>("fake_host");
            JArray jFakeDomainIps = json.Value<JArray>("fake_domain_ips");
            var fakeDomainIps = new List<string>();
            if (jFakeDomainIps != null && jFakeDomainIps.Count > 0)
            {
                fakeDomainIps = jFakeDomainIps.ToObject<List<string>>();
            }
            
            // Returns null only when the main domain or host is empty and the fake domain or host
            // is empty too. For example, an empty host with fake_domain and fake_host both set
            // still yields an endpoint.
            bool wrongResult = false;
            // 越狱域名和主域名都是空，fatal
            if (domain == null || domain.Length == 0 || host == null || host.Length == 0)
            {
                wrongResult = true;
            }

            // error 修正，如果fake domain和fake host是空，主域名非空，则走主域名
            if (fakeDomain == null || fakeDomain.Length == 0 || fakeHost == null || fakeHost.Length == 0)
            {
                if (wrongResult)
                {
                    return null;
                }
            }
            
            return new ZaldatoDNSHttpEndpoint(host, domain, sessionPrefix, ttl, time, keepAliveInterval, connectionTimeout, httpClientType, domainIps, tlsTag, extType, fakeDomain, fakeHost, fakeDomainIps);
        }
    }
}
