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
    }
}
