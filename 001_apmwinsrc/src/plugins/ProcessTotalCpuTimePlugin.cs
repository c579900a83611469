/*
 * Measures the process's average CPU load across all cores and reports it as CpuEvents. A
 * 10-second auto-resetting timer calls getAndReportCPUStats, which compares total processor time
 * and wall time against the previous sample. It adds the resulting percentage to a running total
 * and, on every sixth sample, dispatches the mean and resets. start and stop control the timer
 * under a static flag, and stop also clears the running total.
 */
using apm_win.src.common;
using apm_win.src.coreBase;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Timers;
using apm_win.src.plugins_event;

using Timer = System.Timers.Timer;

namespace apm_win.src.plugins
{
    public class ProcessTotalCpuTimePlugin : AbstractPlugin
    {
        /// <summary>
        /// Static lock that serializes sampling, so timer callbacks do not interleave updates of
        /// the baseline fields and totals.
        /// </summary>
        public static readonly Object Obj = new Object();

        internal const string ProcessCpuTotalPct = "system.process.cpu.total.norm.pct";


        private static bool isStoped = true;
        /// <summary>
        /// Baseline from the previous sample; first set in the constructor, so the first window
        /// runs from construction to the first tick.
        /// </summary>
        private TimeSpan _lastCurrentProcessCpuTime;
        private DateTime _lastTimeWindowStart;

        /// <summary>
        /// Version of the assembly that contains Process, read once on the first sample.
        /// </summary>
        private Version _processAssemblyVersion;

        public CpuEvent cpuEvent;
        private System.Timers.Timer cpuDetectTimer;
        /// <summary>
        /// Running sum of per-sample percentages and the number of samples since the last report.
        /// </summary>
        double totalCpuUsage;
        int count;

        public override PluginType getPluginType()
        {
            return PluginType.Cpu;
        }

        public override string getName()
        {
            return "ProcessTotalCpuTimePlugin";
        }

        public override bool setup()
        {
            ApmLogger.Info("ProcessTotalCpuTimePlugin setup");
            return true;
        }

        public override void start()
        {
            if (isStoped)
            {
                ApmLogger.Info("ProcessTotalCpuTimePlugin start");
                this.cpuDetectTimer?.Start();
                isStoped = false;
            }
        }

        public override void stop()
        {
            if (!isStoped)
            {
                ApmLogger.Info("ProcessTotalCpuTimePlugin stop");
                this.cpuDetectTimer?.Stop();
                totalCpuUsage = 0;
                count = 0;
                isStoped = true;
            }
        }

        public ProcessTotalCpuTimePlugin()
        {
            try
            {
                _lastTimeWindowStart = DateTime.UtcNow;
                _lastCurrentProcessCpuTime = Process.GetCurrentProcess().TotalProcessorTime;
            }
            catch(Exception ex)
            {
                ApmLogger.Error(ex.ToString());
            }

            cpuDetectTimer = new System.Timers.Timer(10000);
            cpuDetectTimer.Elapsed += getAndReportCPUStats;
            cpuDetectTimer.AutoReset = true;
        }

        public void getAndReportCPUStats(Object source, ElapsedEventArgs e)
        {
            if (!(APM.isReportStat))
            {
                ApmLogger.Info("getAndReportCPUStats not begin");
                return;
            }

            lock (Obj)
            {
                // The window start is taken before reading CPU time and becomes the next baseline;
                // the window end is taken after the reading.
                DateTime timeWindowStart = DateTime.UtcNow;
                TimeSpan currentProcessCpuTime = Process.GetCurrentProcess().TotalProcessorTime;
                var timeWindowEnd = DateTime.UtcNow;
                if (_processAssemblyVersion == null)
                {
                    _processAssemblyVersion = typeof(Process).Assembly.GetName().Version;
                }

                double cpuTimeForWindow;
                if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX) &&
                    _processAssemblyVersion < new Version(4, 3, 0))
                {
                    // .NET Core 2 reports this value already with millisecond
                    cpuTimeForWindow = (currentProcessCpuTime - _lastCurrentProcessCpuTime).TotalMilliseconds / 100;
                }
                else
                {
                    cpuTimeForWindow = (currentProcessCpuTime - _lastCurrentProcessCpuTime).TotalMilliseconds;
                }

                double totaltimeForWindow = (timeWindowEnd - _lastTimeWindowStart).TotalMilliseconds;

                // The average load on all CPU's
                double averageCpuUsage;
                if (totaltimeForWindow != 0)
                {
                    // Example: 8000 ms of CPU time over a 10000 ms window on 4 cores gives 8000 /
                    // (4 × 10000) = 0.2, which is 20%.
                    averageCpuUsage = cpuTimeForWindow / (Environment.ProcessorCount * totaltimeForWindow);
                }
                else
                {
                    // A zero-length window reports 0 instead of dividing by zero.
                    averageCpuUsage = 0;
                }


                _lastTimeWindowStart = timeWindowStart;
                _lastCurrentProcessCpuTime = currentProcessCpuTime;
                count += 1;
                totalCpuUsage = totalCpuUsage + Math.Round(averageCpuUsage * 100, 2);
                // Every sixth sample, about one minute at 10 s per sample, the mean is sent: six
                // samples totalling 90 give 15.0. A zero total is not sent and counting continues
                // to a later multiple of six.
                if (count != 0 && count % 6 ==0 && totalCpuUsage > 0)
                {
                    CpuEvent averageCpuEvent = new CpuEvent();
                    averageCpuEvent.cpuUsagePercent = Math.Round(totalCpuUsage / count, 2);
                    // Requires APM to be initialized.
                    APM.getInstance().getEventDispatcher().dispatch(this, averageCpuEvent);
                    totalCpuUsage = 0;
                    count = 0;
                }
            }
        }

    }
}
