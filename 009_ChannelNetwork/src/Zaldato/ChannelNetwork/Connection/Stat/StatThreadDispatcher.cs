using System;
using System.Collections.Concurrent;
using System.Threading;
using Zaldato.CommonLog;

namespace Zaldato.ChannelNetwork.Connection.Stat
{
    /// <summary>
    /// Runs queued stat actions in order on a single worker thread, keeping stat state off caller
    /// threads.
    /// </summary>
    internal class StatThreadDispatcher
    {
        private readonly Thread _workerThread;
        private readonly BlockingCollection<Action> _taskQueue;
    }
}
