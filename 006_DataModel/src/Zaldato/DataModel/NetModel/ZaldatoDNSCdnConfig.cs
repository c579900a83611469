/*
 * Immutable record of a CDN name with its domain and host, set only through the constructor.
 */
namespace Zaldato.DataModel.NetModel
{
    public class ZaldatoDNSCdnConfig
    {
        public string CdnName { get; private set; }

        public string Domain { get; private set; }

        public string Host { get; private set; }


        public ZaldatoDNSCdnConfig(string cdnName, string domain, string host)
        {
            CdnName = cdnName;
            Domain = domain;
            Host = host;
        }
    }
}
