/*
 * Supplies media addresses to the native media engine. Each call takes the lock, counts itself,
 * and returns the list stored under the current request id, or a new empty list when the
 * dictionary is null or holds no such entry.
 */
using Zaldato.CommonLog;
using System.Collections.Concurrent;
using System.Collections.Generic;
using cppcli_titancpp;

namespace Zaldato.DataCore.Downloader.AVSignal
{
    internal class MediaAddressImpl : cppcli_titancpp.MediaAddressProvider
    {
        private readonly object _lock = new object();
        private int requestId = 11111;
        /// <summary>
        /// Incremented under _lock on every GetAddress call, whether or not a list is found.
        /// </summary>
        private int gotAddrTimes = 0;
        private ConcurrentDictionary<int, List<cppcli_titancpp.MediaAddress>> addrs;

        /// <summary>
        /// The addresses kept under the current request id; empty while none have arrived.
        /// </summary>
        public override List<cppcli_titancpp.MediaAddress> GetAddress()
        {
            lock (_lock)
            {
                gotAddrTimes++;
                List<cppcli_titancpp.MediaAddress> list = null;
                // When addrs is null the lookup is skipped and list stays null, which the next
                // line turns into an empty list.
                addrs?.TryGetValue(requestId, out list);
                return list ?? new List<cppcli_titancpp.MediaAddress>();
            }
        }
    }
}
