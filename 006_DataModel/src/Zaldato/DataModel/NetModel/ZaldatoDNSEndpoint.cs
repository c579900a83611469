using Zaldato.Language;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace Zaldato.DataModel.NetModel
{
    public class ZaldatoDNSEndpoint
    {
        //Endpoint
        private string name;

        /// <summary>
        /// Stored as a string, so it must be parsed before any numeric use.
        /// </summary>
        private string server_port;
        private long speedTestResult;
        private int _successConnectionCount;
        private int _failConnectionCount;

        /// <summary>
        /// 重试配置
        /// </summary>
        private IList<int> _retryConfig;

        private long _connectFailedTimestamp;
        private long _lastConnectTimestamp;

        private long _ttl;
        private long _creationTime;
        private string _sessionPrefix;

        /// <summary>
        /// ttl and creationTime in milliseconds; an endpoint without a ttl does not expire.
        /// </summary>
        public ZaldatoDNSEndpoint(string ip, IList<int> ports, long ttl, string sessionPrefix, long creationTime)
        {
            name = ip;
            server_port = ports == null ? string.Empty : string.Join(",", ports);
            _ttl = ttl;
            _sessionPrefix = sessionPrefix;
            _creationTime = creationTime;
        }

        /// <summary>
        /// The address.
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// The ports, comma separated.
        /// </summary>
        public string ServerPort
        {
            get { return server_port; }
        }

        public string SessionPrefix
        {
            get { return _sessionPrefix; }
        }

        /// <summary>
        /// Whether the endpoint's ttl has not run out at currentTs (milliseconds).
        /// </summary>
        public bool IsValid(long currentTs)
        {
            return _ttl <= 0 || currentTs < _creationTime + _ttl;
        }

        public virtual bool isHttps()
        {
            return false;
        }

        public override string ToString()
        {
            return name + ":" + server_port;
        }
    }
}
