/*
 * Fields for an inactivity check: a DispatcherTimer, a five-second check interval, a timeout, and
 * the last tick count and input time.
 */
using System;
using System.Windows.Threading;
using Zaldato.CommonHelper;

namespace Zaldato.DataCommon
{
    public class InactivityMonitor
    {
		private static readonly Lazy<InactivityMonitor> lazy;

		private TimeSpan checkInterval = TimeSpan.FromSeconds(5.0);

		private TimeSpan inactivityTimeout;

		private DispatcherTimer timer;

		private uint lastTickCount;

		private DateTime lastInputDate = DateTime.Now;
    }
}
