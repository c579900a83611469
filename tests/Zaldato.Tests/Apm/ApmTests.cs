using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using apm_win.src;
using apm_win.src.common;
using apm_win.src.coreBase;
using apm_win.src.plugins;
using apm_win.src.plugins_event;
using apm_win.src.stat;
using Xunit;

namespace Zaldato.Tests.Apm
{
    /// <summary>
    /// Collects what the dispatcher hands to the registered handlers.
    /// </summary>
    public class RecordingHandler : PluginEventHandler
    {
        public readonly ConcurrentQueue<MonitorEvent> Events = new ConcurrentQueue<MonitorEvent>();

        public void setup() { }

        public void onEvent(AbstractPlugin plugin, MonitorEvent monitorEvent)
        {
            Events.Enqueue(monitorEvent);
        }

        public List<T> WaitFor<T>(Func<T, bool> match, int count = 1) where T : MonitorEvent
        {
            var watch = Stopwatch.StartNew();
            List<T> found;
            while ((found = Events.OfType<T>().Where(match).ToList()).Count < count && watch.ElapsedMilliseconds < 5000)
            {
                Thread.Sleep(20);
            }
            return found;
        }
    }

    /// <summary>
    /// APM.init runs once per process: a crash left by the "previous run" and the handler are set up first.
    /// </summary>
    public static class ApmStart
    {
        public static readonly RecordingHandler Handler = new RecordingHandler();
        public static readonly List<string> Log = new List<string>();
        public static bool ClrCrashAtStart;
        private static readonly Lazy<bool> started = new Lazy<bool>(() =>
        {
            ApmLogger.LogEvent += (s, e) => { lock (Log) Log.Add(e.Message); };
            FileUtils.ensureFileExist();
            FileUtils.writeEventToFile(new CrashEvent { eventTitle = "CrashEvent", crashType = "clr", crashMessage = "left by the last run" });

            var builder = new APM.ApmBuilder();
            builder.use(new ManagedCrashPlugins());
            builder.addEventHandler(Handler);
            APM.init(builder);
            ClrCrashAtStart = APM.isClrCrash;
            return true;
        });

        public static void Ensure() => _ = started.Value;
    }

    public class ApmTests
    {
        public ApmTests() => ApmStart.Ensure();

        private static Exception Thrown(Action action)
        {
            try { action(); } catch (Exception e) { return e; }
            return null;
        }

        private static void FailInHandler() => throw new InvalidOperationException("boom in handler");
        private static void FailCaught() => throw new ArgumentException("caught one");

        [Fact]
        public void InitDispatchesTheCrashSavedByTheLastRunToHandlers()
        {
            Assert.True(APM.isInit());
            Assert.True(ApmStart.ClrCrashAtStart);
            var resent = ApmStart.Handler.WaitFor<CrashEvent>(e => e.crashMessage == "left by the last run");
            Assert.Single(resent);
            Assert.Empty(FileUtils.getAllEventFromFile());
        }

        [Fact]
        public void UnhandledCrashIsDispatchedWithItsTagAndSavedForTheNextStart()
        {
            var exception = Thrown(FailInHandler);
            var crash = new CrashEvent { crashType = "clr", isCatchException = "false" };
            ManagedCrashPlugins.reportCrash(crash, exception, true);

            var got = ApmStart.Handler.WaitFor<CrashEvent>(e => e.crashMessage == "boom in handler");
            Assert.Single(got);
            Assert.StartsWith("FailInHandler$", got[0].crashTag);
            Assert.Equal("System.InvalidOperationException", got[0].crashExceptionName);
            Assert.True(got[0].workingSet > 0);

            var saved = FileUtils.getAllEventFromFile();
            Assert.Contains(saved, e => ((CrashEvent)e).crashMessage == "boom in handler");
        }

        [Fact]
        public void CaughtCrashWithTheSameTagIsReportedOnceAnHourUncaughtAlways()
        {
            for (int i = 0; i < 2; i++)
            {
                ManagedCrashPlugins.reportCrash(new CrashEvent { crashType = "clr", isCatchException = "true" }, Thrown(FailCaught), false);
            }
            var unhandled = Thrown(() => throw new TimeoutException("uncaught twice"));
            for (int i = 0; i < 2; i++)
            {
                ManagedCrashPlugins.reportCrash(new CrashEvent { crashType = "clr", isCatchException = "false" }, unhandled, false);
            }

            Assert.Equal(2, ApmStart.Handler.WaitFor<CrashEvent>(e => e.crashMessage == "uncaught twice", 2).Count);
            Thread.Sleep(200);
            Assert.Single(ApmStart.Handler.Events.OfType<CrashEvent>(), e => e.crashMessage == "caught one");
        }

        [Fact]
        public void NativeDumpsNewerThanTheLastReportAreReportedOnce()
        {
            var dumps = Directory.CreateDirectory(Path.Combine(TestEnvironment.AppData, "dumps")).FullName;
            File.WriteAllText(Path.Combine(dumps, "a.dmp"), "dump");
            File.WriteAllText(Path.Combine(dumps, "b.dmp"), "dump");
            FileUtils.writeLastReportTime("");
            APM.isClrCrash = false;

            new nativeCrashPlugins(dumps).start();
            var reported = ApmStart.Handler.WaitFor<CrashEvent>(e => e.crashType == "win-native", 2);
            Assert.Equal(2, reported.Count);
            Assert.NotEqual("", FileUtils.getLastReportTime());

            // A later start finds no dump newer than the stored time.
            new nativeCrashPlugins(dumps).start();
            Thread.Sleep(200);
            Assert.Equal(2, ApmStart.Handler.Events.OfType<CrashEvent>().Count(e => e.crashType == "win-native"));
        }

        [Fact]
        public void AfterAClrCrashNativeDumpsAreNotReportedTwice()
        {
            var dumps = Directory.CreateDirectory(Path.Combine(TestEnvironment.AppData, "dumps-clr")).FullName;
            File.WriteAllText(Path.Combine(dumps, "c.dmp"), "dump");
            FileUtils.writeLastReportTime("");
            APM.isClrCrash = true;
            int before = ApmStart.Handler.Events.OfType<CrashEvent>().Count(e => e.crashType == "win-native");

            new nativeCrashPlugins(dumps).start();
            Thread.Sleep(200);
            Assert.Equal(before, ApmStart.Handler.Events.OfType<CrashEvent>().Count(e => e.crashType == "win-native"));
            Assert.True(long.Parse(FileUtils.getLastReportTime()) > 0);
        }

        [Fact]
        public void MemoryIsSampledAndDispatchedInMegabytes()
        {
            new ProcessMemoryDetectorPlugin().getMemoryStats(null, null);
            var memory = ApmStart.Handler.WaitFor<MemoryEvent>(e => true);
            Assert.NotEmpty(memory);
            Assert.True(memory[0].workingSet > 0 && memory[0].workingSet < 100000);
        }

        [Fact]
        public void CpuIsAveragedOverSixSamples()
        {
            var cpu = new ProcessTotalCpuTimePlugin();
            for (int i = 0; i < 6; i++)
            {
                var spin = Stopwatch.StartNew();
                while (spin.ElapsedMilliseconds < 30) { }
                cpu.getAndReportCPUStats(null, null);
                if (i < 5) Assert.Empty(ApmStart.Handler.Events.OfType<CpuEvent>());
            }
            var events = ApmStart.Handler.WaitFor<CpuEvent>(e => true);
            Assert.Single(events);
            Assert.True(events[0].cpuUsagePercent > 0);
        }

        [Fact]
        public void StateFilesLiveUnderTheApplicationDataFolderAndTheLogReachesSubscribers()
        {
            var sdkDir = Path.Combine(TestEnvironment.AppData, "zaldato", "apmsdk");
            Assert.True(File.Exists(Path.Combine(sdkDir, "apmWinStat")));
            Assert.True(File.Exists(Path.Combine(sdkDir, "nativeTime")));
            Assert.True(File.Exists(Path.Combine(sdkDir, "clrCrashTag")));
            lock (ApmStart.Log) Assert.Contains("apm init done", ApmStart.Log);
        }
    }
}
