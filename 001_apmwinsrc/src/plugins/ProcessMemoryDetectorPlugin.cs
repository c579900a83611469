/*
 * Samples the current process's memory counters and reports them as MemoryEvents. A two-minute
 * auto-resetting timer, started and stopped by start and stop under a static flag, fires
 * getMemoryStats, which refills one reused MemoryEvent and dispatches it. GetMemoryEvent takes the
 * same readings into a new event on demand, and ManagedCrashPlugins uses it to attach memory
 * figures to crash reports.
 */
using apm_win.src.common;
using apm_win.src.coreBase;
using System;
using System.Diagnostics;
using apm_win.src.plugins_event;

using System.Timers;

namespace apm_win.src.plugins
{
    public class ProcessMemoryDetectorPlugin : AbstractPlugin
    {
        internal const string ProcessVirtualMemory = "system.process.memory.size";
        internal const string ProcessWorkingSetMemory = "system.process.memory.rss.bytes";

        /// <summary>
        /// Static, so it is shared by all instances of this plugin.
        /// </summary>
        private static bool isStoped = true;
        private MemoryEvent memoryEvent;
        private System.Timers.Timer memoryTimer;

        public ProcessMemoryDetectorPlugin()
        {
            memoryEvent = new MemoryEvent();
            // 120000 ms means 2 minutes between samples; AutoReset keeps the timer firing until
            // stop.
            memoryTimer = new System.Timers.Timer(120000);
            memoryTimer.Elapsed += getMemoryStats;
            memoryTimer.AutoReset = true;
        }

        public override PluginType getPluginType()
        {
            return PluginType.Memory;
        }

        public override string getName()
        {
            return "ProcessMemoryDetectorPlugin";
        }

        public override bool setup()
        {
            ApmLogger.Info("ProcessMemoryDetectorPlugin setup");
            return true;
        }

        public override void start()
        {
            if (isStoped)
            {
                ApmLogger.Info("ProcessMemoryDetectorPlugin start");
                this.memoryTimer?.Start();
                isStoped = false;
            }
        }

        public override void stop()
        {
            if (!isStoped)
            {
                ApmLogger.Info("ProcessMemoryDetectorPlugin stop");
                this.memoryTimer?.Stop();
                isStoped = true;
            }
        }

        /// <summary>
        /// Timer callback on a thread-pool thread; it requires APM to be initialized, since
        /// getInstance() is dereferenced.
        /// </summary>
        public void getMemoryStats(Object source, ElapsedEventArgs e)
        {
            if (!(APM.isReportStat))
            {
                ApmLogger.Info("getMemoryStats not begin");
                return;
            }
            
            Process currentProcess = System.Diagnostics.Process.GetCurrentProcess();
            long virtualMemory =  currentProcess.VirtualMemorySize64;
            long peakvirtualMemory =  currentProcess.PeakVirtualMemorySize64;
            long workingSet = currentProcess.WorkingSet64;
            long peakWorkingSet = currentProcess.PeakWorkingSet64;
            long privateMemory = currentProcess.PrivateMemorySize64;
            long pageMemory = currentProcess.PagedMemorySize64;
            long peakPageMemory = currentProcess.PeakPagedMemorySize64;


            // The division happens in long arithmetic before the cast, so values are whole
            // mebibytes: 160,000,000 bytes / 1024 / 1024 gives 152.
            memoryEvent.virtualMemory = Math.Round((double) (virtualMemory / 1024 / 1024), 2);
            memoryEvent.peakvirtualMemory = Math.Round((double)(peakvirtualMemory / 1024 / 1024), 2);
            memoryEvent.workingSet = Math.Round((double)(workingSet / 1024 / 1024), 2);
            memoryEvent.peakWorkingSet = Math.Round((double)(peakWorkingSet / 1024 / 1024), 2);
            memoryEvent.privateMemory = Math.Round((double)(privateMemory / 1024 / 1024), 2);
            memoryEvent.pageMemory = Math.Round((double)(pageMemory / 1024 / 1024), 2);
            memoryEvent.peakPageMemory = Math.Round((double)(peakPageMemory / 1024 / 1024), 2);

            // The same memoryEvent object is refilled and dispatched on every tick.
            APM.getInstance().getEventDispatcher().dispatch(this, memoryEvent);
        }

        /// <summary>
        /// Builds a fresh event on each call; an exception while reading counters is swallowed and
        /// leaves the remaining fields at 0, so the result is never null.
        /// </summary>
        public static MemoryEvent GetMemoryEvent()
        {
            MemoryEvent memoryEvent = new MemoryEvent();

            try
            {
                Process currentProcess = System.Diagnostics.Process.GetCurrentProcess();

                long virtualMemory = currentProcess.VirtualMemorySize64;
                long peakvirtualMemory = currentProcess.PeakVirtualMemorySize64;
                long workingSet = currentProcess.WorkingSet64;
                long peakWorkingSet = currentProcess.PeakWorkingSet64;
                long privateMemory = currentProcess.PrivateMemorySize64;
                long pageMemory = currentProcess.PagedMemorySize64;
                long peakPageMemory = currentProcess.PeakPagedMemorySize64;

                memoryEvent.virtualMemory = Math.Round((double)(virtualMemory / 1024 / 1024), 2);
                memoryEvent.peakvirtualMemory = Math.Round((double)(peakvirtualMemory / 1024 / 1024), 2);
                memoryEvent.workingSet = Math.Round((double)(workingSet / 1024 / 1024), 2);
                memoryEvent.peakWorkingSet = Math.Round((double)(peakWorkingSet / 1024 / 1024), 2);
                memoryEvent.privateMemory = Math.Round((double)(privateMemory / 1024 / 1024), 2);
                memoryEvent.pageMemory = Math.Round((double)(pageMemory / 1024 / 1024), 2);
                memoryEvent.peakPageMemory = Math.Round((double)(peakPageMemory / 1024 / 1024), 2);
            }
            catch (Exception)
            {

            }

            return memoryEvent;
        }
    }
}
