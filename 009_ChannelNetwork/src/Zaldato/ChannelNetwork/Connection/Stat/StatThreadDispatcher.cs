/*
 * Runs posted actions one at a time, in the order they were posted, on a single background thread,
 * so stat helpers need no locks for state that only posted actions touch.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using Zaldato.CommonLog;

namespace Zaldato.ChannelNetwork.Connection.Stat
{
    internal class StatThreadDispatcher
    {
        private readonly Thread _workerThread;
        private readonly BlockingCollection<Action> _taskQueue;

        internal StatThreadDispatcher()
        {
            _taskQueue = new BlockingCollection<Action>();
            _workerThread = new Thread(Run) { IsBackground = true, Name = "ConnStat" };
            _workerThread.Start();
        }

        internal void Post(Action action)
        {
            _taskQueue.Add(action);
        }

        private void Run()
        {
            // Blocks while the queue is empty; an action that throws is logged and the loop goes
            // on with the next one.
            foreach (var action in _taskQueue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    LogHelper.Error("connection stat failed", ex);
                }
            }
        }
    }
}
