/*
 * Starts a crash-monitoring SDK and feeds crash reports into ZalteLioManager.ReadyReport.
 * Initialization runs two seconds after initApmDelay, or later from updateApmByConfigChange, and
 * only when the WINDOW_CRASH_SDK_ENABLE_CONFIG setting is "1". Both paths go through initApm under
 * the same lock and share the isInitSuccess flag. Reports come from three places: CrashEvent
 * notifications from the SDK plugins, native crashes caught by SimpleCrashHandler, and exceptions
 * passed to reportCatchedCrash. Caught exceptions are keyed by a tag built from their top stack
 * frames and throttled to one report per tag per hour, and the latest tag is written to a file
 * under the roaming AppData folder.
 */
using apm_win.src;
using apm_win.src.common;
using apm_win.src.coreBase;
using apm_win.src.plugins;
using apm_win.src.plugins_event;
using apm_win.src.stat;
using Zaldato.ZalteLio;
using Zaldato.ZalteLio.Modules;
using Zaldato.CommonLog;
using Zaldato.Dispatcher.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Timers;
using static apm_win.src.common.LogEventArgs;

namespace Zaldato.Dispatcher.Base
{
    public class ApmInitHelper
    {
        /// <summary>
        /// Starts as "-1" so that the first updateApmByConfigChange call with any other value,
        /// including null or empty, is not treated as a repeat.
        /// </summary>
        private string lastConfig = "-1";

        /// <summary>
        /// Serializes initApm between the timer thread and updateApmByConfigChange, so two callers
        /// cannot both pass the isInitSuccess check and initialize the SDK twice.
        /// </summary>
        private object locker = new object();

        // file dir for store crashTag
        private string appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        private string zaldato = "zaldato";
        private static readonly object lockerInstance = new object();
        private string apmSdkDir = "apmsdk";
        private string clrCrashTagFileName = "clrCrashTag";
        /// <summary>
        /// Stays null until ensureCrashTagFileExist builds it; after that the cached path is
        /// reused.
        /// </summary>
        private string clrCrashTagFilePath;
        /// <summary>
        /// Set only after APM.init returns, so a failed or skipped initialization leaves later
        /// calls free to try again.
        /// </summary>
        private bool isInitSuccess;
        /// <summary>
        /// Keeps HandleLog subscribed to ApmLogger.LogEvent only once, even though initApm may run
        /// many times.
        /// </summary>
        private bool isInitApmLogger;
        /// <summary>
        /// Static map from crash tag to the UTC time that tag was last reported; reportCrash reads
        /// and updates it to throttle repeats.
        /// </summary>
        private static Dictionary<string, DateTime> crashTagReportTime = new Dictionary<string, DateTime>();
        private static ApmInitHelper instance;

        /// <summary>
        /// Lazily creates the single shared instance; the second null check inside the lock stops
        /// two threads that both saw null from each creating one.
        /// </summary>
        public static ApmInitHelper getInstance()
        {
            if (instance == null)
            {
                lock (lockerInstance)
                {
                    if (instance == null)
                    {
                        instance = new ApmInitHelper();
                    }
                }
            }

            return instance;
        }

        public void initApmDelay()
        {
            // One-shot 2000 ms timer. AutoReset false makes it fire once, and the handler runs on
            // a thread-pool thread rather than the caller's.
            var timer = new System.Timers.Timer(2000);
            timer.Elapsed += initApm_elapsed;
            timer.AutoReset = false;
            timer.Start();

        }

        /// <summary>
        /// Forwards each SDK log message to LogHelper at the matching level; a level outside the
        /// six listed is dropped.
        /// </summary>
        private static void HandleLog(object sender, LogEventArgs e)
        {
            switch (e.Level)
            {
                case LogLevelEnum.Debug:
                    LogHelper.Debug(e.Message);
                    break;
                case LogLevelEnum.Info:
                    LogHelper.Info(e.Message);
                    break;
                case LogLevelEnum.Warn:
                    LogHelper.Warn(e.Message);
                    break;
                case LogLevelEnum.Trace:
                    LogHelper.Trace(e.Message);
                    break;
                case LogLevelEnum.Error:
                    LogHelper.Error(e.Message);
                    break;
                case LogLevelEnum.Fatal:
                    LogHelper.Fatal(e.Message);
                    break;
                default:
                    break;
            }
        }

        private void initApm_elapsed(object sender, ElapsedEventArgs e)
        {
            lock (locker)
            {
                initApm();
            }
        }

        private void initApm()
        {
            try
            {
                // A call after a successful init only logs and returns, so plugins and handlers
                // are never registered twice.
                if (isInitSuccess)
                {
                    LogHelper.Info("apm initApm fail, has init");
                    return;
                }
                if (!isInitApmLogger)
                {
                    isInitApmLogger = true;
                    ApmLogger.LogEvent += HandleLog;
                }
                // When this check fails, failure is reported and no flag changes, so a later call
                // checks again.
                if (!ApmFileUtils.checkIfApmDllFileExist())
                {
                    ApmFileUtils.reportApmInitSuccess(false, "dll file not exist");
                    return;
                }

                var apmConfig = ABSettingConfigHelper.getConfigValue(ABSettings.WINDOW_CRASH_SDK_ENABLE_CONFIG);

                LogHelper.Info("apm apmConfig is " + apmConfig);

                // A null or empty setting reports failure. Any non-empty value other than "1"
                // falls past the next check and returns without any report.
                if (string.IsNullOrEmpty(apmConfig))
                {
                    ApmFileUtils.reportApmInitSuccess(false, "ab config disable");
                    LogHelper.Info("apm not init by config");
                    return;
                }

                if (apmConfig.Equals("1"))
                {


                    // The reports directory is fetched first because nativeCrashPlugins receives
                    // it in its constructor.
                    var nativeReportsDirPath = APMnativecrash.apmNativeCrashClient.getNativeReportsDirPath();

                    LogHelper.Info("apm nativeReportsDirPath is " + nativeReportsDirPath);

                    ManagedCrashPlugins managedCrash = new ManagedCrashPlugins();
                    nativeCrashPlugins native = new nativeCrashPlugins(nativeReportsDirPath);
                    // Both crash plugins and eventHandler are registered on the builder before
                    // APM.init, which receives the whole set at once.
                    APM.ApmBuilder builder = new APM.ApmBuilder();
                    builder.use(managedCrash);
                    builder.use(native);
                    builder.addEventHandler(new eventHandler());
                    APM.init(builder);
                    isInitSuccess = true;




                    // The native crash handler starts only when its own dll check passes; if it
                    // fails, the successful init still stands.
                    if (ApmFileUtils.checkIfNativeDllFileExist())
                    {
                        APMnativecrash.apmNativeCrashClient.startCrashHandler();
                    }

                    // A separate switch: SimpleCrashHandler starts only when
                    // SIMPLE_NATIVE_CRASH_HANDLER_ENABLED is exactly "1", and it sends crashes to
                    // OnNativeCrash.
                    if (string.Equals(ABSettingConfigHelper.getConfigValue(ABSettings.SIMPLE_NATIVE_CRASH_HANDLER_ENABLED), "1"))
                    {
                        LogHelper.Info("apmInitHelper initApm SimpleCrashHandler");
                        SimpleCrashHandler.CrashHandler.Start(OnNativeCrash);
                    }

                    ApmFileUtils.reportApmInitSuccess(true, "initApm");
                }
            }
            catch (Exception e)
            {
                // Any exception during init is logged and reported as a caught crash with an empty
                // source. reportCatchedCrash checks the enable setting again before sending.
                LogHelper.Error("apmInitHelper initApm" + e.ToString());
                reportCatchedCrash(e, "");
            }
        }

        /// <summary>
        /// Builds a "win-native" report from the handler's data. It adds the conversation id and AB
        /// string held in AVReportData, using empty strings when they are unset, queues the report
        /// with ReadyReport(…, true), then clears AVReportData.
        /// </summary>
        private static void OnNativeCrash(SimpleCrashHandler.CrashDataManaged data)
        {
            LogHelper.Error("OnNativeCrash. crashLib: " + data.crashLib + ", crashThreasStack: \n" + data.stackTrace);
            CrashReportModule crm = new CrashReportModule
            {
                abi = Environment.Is64BitOperatingSystem ? "64" : "32",
                isCatchedException = "false",
                process = System.Diagnostics.Process.GetCurrentProcess().ProcessName,
                packageName = Assembly.GetExecutingAssembly().GetName().Name.ToString(),
                crashType = "win-native",
                crashThreadTag = data.crashTag,
                crashThreasStack = data.stackTrace,
                crashSource = data.crashLib,
                crashTime = data.crashTime,
                convid = String.IsNullOrEmpty(AVReportData._convid) ? "" : AVReportData._convid,
                av_ab_str = String.IsNullOrEmpty(AVReportData._ab_str) ? "" : AVReportData._ab_str,
            };
            ZalteLioManager.Instance.ReadyReport(crm, true);
            AVReportData.Clear();
        }



        /// <summary>
        /// Applies a new value of the enable setting, and ignores the same value given twice in a
        /// row. Any value other than "1" stops a running SDK. "1" initializes the SDK if it never
        /// succeeded and starts it otherwise. Example: "1" before any init calls initApm; then "0"
        /// calls stop; then "1" calls start, because isInitSuccess stays true after stop.
        /// </summary>
        public void updateApmByConfigChange(string apmSettingConfig)
        {

            try
            {
                LogHelper.Info("apmInitHelper updateApmByConfigChange apmSettingConfig is " + apmSettingConfig);
                if (string.Equals(lastConfig, apmSettingConfig))
                {
                    return;
                }
                lastConfig = apmSettingConfig;

                if (string.IsNullOrEmpty(apmSettingConfig) || !apmSettingConfig.Equals("1"))
                {
                    if (!isInitSuccess || APM.getInstance() == null)
                    {
                        LogHelper.Info("apmsdk not init, no use stop");
                        return;
                    }
                    LogHelper.Info("apm sdk stop");
                    APM.getInstance().stop();
                }
                else if (apmSettingConfig.Equals("1"))
                {
                    // The check and initApm share the timer's lock, so they cannot race the
                    // delayed init; start() runs after the lock is released.
                    lock (locker)
                    {
                        if (!isInitSuccess || APM.getInstance() == null)
                        {
                            LogHelper.Info("apmsdk not init, init");
                            initApm();
                            return;
                        }

                    }
                    LogHelper.Info("apmInitHelper apm start");
                    APM.getInstance().start();
                }
            }
            catch (Exception e)
            {

                LogHelper.Error("apmInitHelper updateApmByConfigChange " + e.ToString());
                reportCatchedCrash(e, "updateApmByConfigChange");
            }

        }

        /// <summary>
        /// Reports a handled exception only while the enable setting is "1"; a null exception is
        /// ignored. The report goes through reportCrash with file writing on, so the tag is also
        /// saved to disk. Any exception thrown on the way, including one from writing the tag file,
        /// is logged here instead of escaping.
        /// </summary>
        public void reportCatchedCrash(Exception e, string reportSource)
        {
            try
            {
                ApmFileUtils.checkIfApmDllFileExist();
                var apmConfig = ABSettingConfigHelper.getConfigValue(ABSettings.WINDOW_CRASH_SDK_ENABLE_CONFIG);

                if (string.IsNullOrEmpty(apmConfig) || !apmConfig.Equals("1"))
                {
                    return;
                }
                if (e == null)
                {
                    return;
                }
                LogHelper.Info("apmInitHelper reportCatchedCrash " + e.Message);
                reportCrash(e, true, reportSource);


            }
            catch (Exception e1)
            {

                LogHelper.Error("apmInitHelper reportCatchedCrash" + e1.ToString());
            }
        }

        /// <summary>
        /// Receives monitor events from the APM plugins. For a CrashEvent it copies the event's
        /// fields into a CrashReportModule, turning the memory counters into strings, and queues it
        /// with ReadyReport(…, false). Exceptions while building or queuing the report are only
        /// logged.
        /// </summary>
        private class eventHandler : PluginEventHandler
        {
            public void setup()
            {

            }

            public void onEvent(AbstractPlugin plugin, MonitorEvent monitorEvent)
            {
                switch (monitorEvent.title)
                {
                    case "CrashEvent":
                        // The title alone is not enough: an event titled "CrashEvent" that is not
                        // a CrashEvent is skipped.
                        if (!(monitorEvent is CrashEvent))
                        {
                            break;
                        }
                        try
                        {
                            CrashEvent ce = monitorEvent as CrashEvent;
                            ZalteLioManager manager = ZalteLioManager.Instance;
                            CrashReportModule crashReport = new CrashReportModule
                            {
                                abi = Environment.Is64BitOperatingSystem ? "64" : "32",
                                isCatchedException = ce.isCatchException,
                                process = System.Diagnostics.Process.GetCurrentProcess().ProcessName,
                                packageName = Assembly.GetExecutingAssembly().GetName().Name.ToString(),
                                crashType = ce.crashType,
                                crashExceptionName = ce.crashExceptionName,
                                crashMessage = ce.crashMessage,
                                crashThreadTag = ce.crashTag,
                                crashThreasStack = ce.crashThreadStack,
                                crashTime = ce.crashTime,
                                crashSource = ce.crashSource,
                                crashMethod = ce.crashMethod,
                                curActivity = "todo",
                                virtualMemory = ce.virtualMemory + "",
                                peakVirtualMemory = ce.peakvirtualMemory + "",
                                workingSet = ce.workingSet + "",
                                peakWorkingSet = ce.peakWorkingSet + "",
                                privateMemory = ce.privateMemory + "",
                                pageMemory = ce.pageMemory + "",
                                peakPageMemory = ce.peakPageMemory + "",
                                dmpFileCreateTime = ce.dmpFileCreateTime,
                                crashReportSource = ce.crashReportSource,
                            };

                            manager.ReadyReport(crashReport, false);
                        }
                        catch (Exception e)
                        {
                            LogHelper.Error("apmInitHelper PluginEventHandler " + e.ToString());
                        }
                        break;
                    // This title is accepted and ignored, as is any title not listed.
                    case "zaldato_window_last_version":
                        break;
                }
            }
        }


        /// <summary>
        /// Builds a "clr" report for a handled exception. The tag joins the method names of up to
        /// the first four stack frames, each followed by "$": frames A,B,C,D,E give "A$B$C$D$", two
        /// frames give "A$B$", and no frames give "". A method that cannot be resolved adds an
        /// empty segment.
        /// </summary>
        private void reportCrash(Exception exception, bool isWriteFile, String reportSource)
        {
            LogHelper.Info("apmInitHelper reportCrash begin");
            String crashThreadTag = "";
            var trace = new System.Diagnostics.StackTrace(exception);
            var frames = trace.GetFrames();
            var frameLength = frames == null ? 0 : frames.Length;
            if (frameLength > 3)
            {
                var methodName0 = frames[0].GetMethod()?.Name;
                var methodName1 = frames[1].GetMethod()?.Name;
                var methodName2 = frames[2].GetMethod()?.Name;
                var methodName3 = frames[3].GetMethod()?.Name;
                crashThreadTag = $"{methodName0}${methodName1}${methodName2}${methodName3}$";
            }
            else
            {
                for (int i = 0; i < frameLength; i++)
                {
                    crashThreadTag += frames[i].GetMethod()?.Name;
                    crashThreadTag += "$";
                }
            }
            // A tag reported less than 3600 seconds ago is skipped. Otherwise its time is
            // refreshed before the report is queued, so a burst of the same failure yields one
            // report per hour.
            if (crashTagReportTime.ContainsKey(crashThreadTag))
            {
                if ((DateTime.UtcNow - crashTagReportTime[crashThreadTag]).TotalSeconds < 3600)
                {
                    LogHelper.Info("apmInitHelper reportCrash disable for frequent");
                    return;
                }
            }
            crashTagReportTime[crashThreadTag] = DateTime.UtcNow;
            CrashReportModule module = new CrashReportModule
            {
                abi = Environment.Is64BitOperatingSystem ? "64" : "32",
                process = System.Diagnostics.Process.GetCurrentProcess().ProcessName,
                packageName = Assembly.GetExecutingAssembly().GetName().Name.ToString(),
                curActivity = "todo",
                isCatchedException = "true",
                crashType = "clr",
                crashExceptionName = exception.GetType().ToString(),
                crashMessage = exception.Message,
                crashThreadTag = crashThreadTag,
                crashThreasStack = exception.ToString(),
                crashTime = DateTime.Now.ToString("o"),
                crashSource = exception.Source,
                crashMethod = exception.TargetSite == null ? "" : exception.TargetSite.ToString(),
                crashReportSource = reportSource,
            };
            ZalteLioManager.Instance.ReadyReport(module, false);

            // The tag is written only after the report is queued, and only when the caller asks
            // for it.
            if (isWriteFile)
            {
                this.writeClrCrashTag(crashThreadTag);
            }
        }



        /// <summary>
        /// Writes the tag to the crash-tag file, replacing earlier content. If the file cannot be
        /// prepared it returns silently. Only IOException is caught here; other exceptions go to
        /// the caller.
        /// </summary>
        private void writeClrCrashTag(string crashTag)
        {
            this.ensureCrashTagFileExist();
            if (clrCrashTagFilePath == null || !File.Exists(clrCrashTagFilePath))
            {
                return;
            }
            try
            {
                // 清空内容，只保存最新的一次
                FileStream fs = new FileStream(clrCrashTagFilePath, FileMode.Truncate, FileAccess.Write);
                fs.Close();
                LogHelper.Info("writeClrCrashTag crashTag is " + crashTag);
                File.WriteAllText(clrCrashTagFilePath, crashTag, Encoding.UTF8);
            }
            catch (IOException ioe)
            {
                LogHelper.Error("apminitHelper writeClrCrashTag " + ioe.ToString());
            }
        }

        /// <summary>
        /// Creates the zaldato and apmsdk folders under roaming AppData if they are missing, and an
        /// empty clrCrashTag file inside them. Returns true once these steps succeed; returns false
        /// on an empty AppData path or on any exception, which is only logged.
        /// </summary>
        private bool ensureCrashTagFileExist()
        {
            try
            {
                if (appDataPath == null || appDataPath.Length == 0)
                {
                    return false;
                }

                var zaldatoDirPath = Path.Combine(appDataPath, zaldato);
                if (!Directory.Exists(zaldatoDirPath))
                {
                    Directory.CreateDirectory(zaldatoDirPath);
                }
                var apmDirPath = Path.Combine(zaldatoDirPath, apmSdkDir);

                if (!Directory.Exists(apmDirPath))
                {
                    Directory.CreateDirectory(apmDirPath);
                }
                if (clrCrashTagFilePath == null || clrCrashTagFilePath.Length == 0)
                {
                    clrCrashTagFilePath = Path.Combine(apmDirPath, clrCrashTagFileName);
                }
                LogHelper.Info("apmInitHelper ensureFileExist clrCrashTagFilePath is " + clrCrashTagFilePath);
                if (!File.Exists(clrCrashTagFilePath))
                {
                    using (var fs = File.Create(clrCrashTagFilePath))
                    {
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                LogHelper.Error("apmInitHelper ensureCrashTagFileExist" + e.ToString());
            }
            return false;
        }
    }
}
