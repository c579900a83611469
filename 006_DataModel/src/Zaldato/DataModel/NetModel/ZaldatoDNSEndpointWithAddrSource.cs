/*
 * Pairs a resolved endpoint with the label of its address source, optional endpoints to try
 * alongside it, and shared NCParams.
 */
using System.Collections.Generic;

namespace Zaldato.DataModel.NetModel
{
    public class ZaldatoDNSEndpointWithAddrSource
    {
        public string AddrSource { get; private set; }

        public ZaldatoDNSEndpoint EndPoint { get; private set; }
        /// <summary>
        /// May be null: getPoints passes none, while getPointsWithPrior always passes a list.
        /// </summary>
        public List<ZaldatoDNSEndpoint> ParallelEndPoints { get; private set; }
        public NCParams NCParams { get; private set; }


        public ZaldatoDNSEndpointWithAddrSource(string addrSource, ZaldatoDNSEndpoint endPoint, List<ZaldatoDNSEndpoint> parallelEndPoints, NCParams ncParams = null)
        {
            AddrSource = addrSource;
            EndPoint = endPoint;
            ParallelEndPoints = parallelEndPoints;
            NCParams = ncParams;
        }


        /// <summary>
        /// Prints only the source and the main endpoint.
        /// </summary>
        public override string ToString()
        {
            return string.Format("from:{0}, point:{1}", AddrSource, EndPoint);
        }
    }
}
