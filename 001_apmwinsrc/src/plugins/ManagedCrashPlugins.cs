/*
 * Captures managed exceptions and turns them into CrashEvents. start subscribes to
 * AppDomain.UnhandledException and stop unsubscribes, guarded by a static flag. The handler builds
 * an uncaught clr event and calls reportCrash. reportCrash is public and static, so other code can
 * report caught exceptions too. It derives a tag from the top stack frames, throttles repeated
 * caught crashes per tag, fills in exception and memory details, optionally writes the event to
 * file and dispatches it.
 */
using apm_win.src.coreBase;
using apm_win.src.common;
using apm_win.src.plugins_event;
using System;
using System.Reflection;
using System.Collections.Generic;

namespace apm_win.src.plugins
{
    public class ManagedCrashPlugins : AbstractPlugin
    {
        /// <summary>
        /// Static, so the started state is shared by every instance; reportCrash refuses to report
        /// while it is true.
        /// </summary>
        private static bool isStoped = true;
        /// <summary>
        /// Last report time in UTC for each crash tag, used for throttling; static and shared by
        /// all instances.
        /// </summary>
        private static Dictionary<string, DateTime> crashTagReportTime = new Dictionary<string, DateTime>();
        public override PluginType getPluginType()
        {
            return PluginType.ClrCrash;
        }

        public override string getName()
        {
            return "ManagedCrashPlugins";
        }

        public override bool setup()
        {
            return true;
        }

        public override void start()
        {
            if(isStoped)
            {
                ApmLogger.Info("apm ManagedCrashPlugins start");
                // The flag guard prevents subscribing the handler twice.
                AppDomain.CurrentDomain.UnhandledException += HandleUnhandledException;
                isStoped = false;
            }
        }

        public override void stop()
        {
            if (!isStoped)
            {
                ApmLogger.Info("apm ManagedCrashPlugins stop");
                AppDomain.CurrentDomain.UnhandledException -= HandleUnhandledException;
                isStoped = true;
            }
        }

        /// <summary>
        /// Runs for exceptions that no code caught; marking them isCatchException "false" makes
        /// them bypass throttling.
        /// </summary>
        void HandleUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // CLR 异常会被外部的这个捕获
            var exception = (Exception)e.ExceptionObject;

            // 区分异常是否已经被App捕获， 是否用户捕获， 传入params参数为了方便这一区分
            var crashEvent = new CrashEvent();
            crashEvent.crashType = "clr";
            crashEvent.isCatchException = "false";

            reportCrash(crashEvent, exception, true);
        }

        /// <summary>
        /// Requires the plugin to be started, reporting to be on and APM to be initialized, since
        /// the final dispatch dereferences getInstance().
        /// </summary>
        public static void reportCrash(CrashEvent crashEvent, Exception exception, bool isWriteFile)
        {
            if(isStoped || !(APM.isReportStat))
            {
                ApmLogger.Info("apm ManagedCrashPlugins reportCrash is stop or disable");
                return;
            }

            ApmLogger.Info("apm reportCrash begin");
            if (exception == null || crashEvent == null)
            {
                ApmLogger.Error("exception or crashEvent is null");
                return;
            }

            string crashTag = "";
            // An exception that was never thrown may have no frames; in that case frames may be
            // null and the count is then zero.
            var frames = new System.Diagnostics.StackTrace(exception).GetFrames();
            var framesCount = frames?.Length ?? 0;
            // The tag is the names of the first four frames, each followed by '$': frames Parse,
            // Load, Init, Main, Run give "Parse$Load$Init$Main$". With fewer frames all of them
            // are used, so two give "Parse$Load$" and zero give an empty tag.
            if (framesCount > 3)
            {
                string frame0Method = frames[0].GetMethod()?.Name;
                string frame1Method = frames[1].GetMethod()?.Name;
                string frame2Method = frames[2].GetMethod()?.Name;
                string frame3Method = frames[3].GetMethod()?.Name;
                crashTag = frame0Method + "$" + frame1Method + "$" + frame2Method + "$" + frame3Method + "$";
            }
            else
            {
                for(int i = 0; i < framesCount; i++ )
                {
                    crashTag += frames[i].GetMethod()?.Name;
                    crashTag += "$";
                }
            }

            // 上报频控 reportIntervalSeconds 内已捕获异常的重复tag只上报一次
            if (crashEvent.isCatchException == "true" && crashTagReportTime.ContainsKey(crashTag))
            {
                // Example: a caught crash with the same tag reported 1800 s ago is dropped, since
                // 1800 < 3600; at 3700 s it is sent.
                if ((DateTime.UtcNow - crashTagReportTime[crashTag]).TotalSeconds < APM.reportIntervalSeconds)
                {
                    ApmLogger.Info("apm ManagedCrashPlugins reportCrash disable for frequent");
                    return;
                }
            }
            // Reached only when the crash will be reported, so a dropped repeat does not extend
            // the throttle window.
            crashTagReportTime[crashTag] = DateTime.UtcNow;
            crashEvent.crashTag = crashTag;


            crashEvent.crashMessage = exception.Message;
            crashEvent.crashThreadStack = exception.ToString();
            crashEvent.crashExceptionName = exception.GetType().ToString();
            // Local time in round-trip ISO 8601 format, unlike the UTC times used for throttling.
            crashEvent.crashTime = DateTime.Now.ToString("o");
            crashEvent.crashSource = exception.Source;
            // TargetSite can be null, in which case crashMethod is null.
            crashEvent.crashMethod = exception.TargetSite?.ToString();
            crashEvent.eventTitle = crashEvent.title;
            crashEvent.crashReportSource = "apmSdkUnhandleCrash";

            // Memory snapshot in whole mebibytes, taken at report time.
            MemoryEvent memoryEvent = ProcessMemoryDetectorPlugin.GetMemoryEvent();
            if (memoryEvent != null)
            {
                crashEvent.virtualMemory = memoryEvent.virtualMemory;
                crashEvent.peakvirtualMemory = memoryEvent.peakvirtualMemory;
                crashEvent.workingSet = memoryEvent.workingSet;
                crashEvent.peakWorkingSet = memoryEvent.peakWorkingSet;
                crashEvent.privateMemory = memoryEvent.privateMemory;
                crashEvent.pageMemory = memoryEvent.pageMemory;
                crashEvent.peakPageMemory = memoryEvent.peakPageMemory;
            }

            // When true, the event is written via FileUtils before dispatch;
            // APM.beginReportApmStatOnStart later re-dispatches stored events titled CrashEvent.
            if(isWriteFile)
            {
                FileUtils.writeEventToFile(crashEvent);
            }
            
            // Attributed to a new ManagedCrashPlugins instance, because this static method has no
            // instance of its own.
            APM.getInstance().getEventDispatcher().dispatch(new ManagedCrashPlugins(), crashEvent);
        }
    }
}
