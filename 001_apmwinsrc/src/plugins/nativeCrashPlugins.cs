/*
 * Reports native crash dumps found in a directory as CrashEvents of type win-native. start runs
 * the scan once per instance. The scan reads dump times via FileUtils, reports those newer than
 * the last stored report time, then stores the current Unix time. When APM has flagged a CLR
 * crash, no dumps are reported and only the stored time is advanced. Any exception in the scan is
 * reported as a caught clr crash through ManagedCrashPlugins.
 */
using System;
using System.IO;
using apm_win.src.common;
using apm_win.src.plugins_event;
using apm_win.src.coreBase;
using System.Collections.Generic;

namespace apm_win.src.plugins
{
    public class nativeCrashPlugins : AbstractPlugin
    {
        private string nativeCrashDirPath;
        /// <summary>
        /// Instance flag that makes start report at most once per plugin instance; stop does not
        /// reset it.
        /// </summary>
        private bool isReported = false;

        public nativeCrashPlugins(string nativeCrashDirPath)
        {
            this.nativeCrashDirPath = nativeCrashDirPath;
        }

        public override PluginType getPluginType()
        {
            return PluginType.NativeCrash;
        }

        public override string getName()
        {
            return "nativeCrashPlugins";
        }

        public override bool setup()
        {
            return true;
        }

        public override void start()
        {
            if(isReported)
            {
                ApmLogger.Info("apm start isReported");
                return;
            }
            isReported = true;
            beginReportNativeCrashStat();
        }

        public override void stop()
        {
        }

        private void beginReportNativeCrashStat()
        {
            try
            {
                if (!(APM.isReportStat))
                {
                    ApmLogger.Info("APM nativeCrash not beginReportNativeCrashStat");
                    return;
                }

                ApmLogger.Info("APM beginReportNativeCrashStat");
                // CLR 崩溃会导致native收集重复  由于native dump收集在clr crash 之前
                // 只有最后一次native collect to clr crash 才表示异常是clr的 clr crash的 crash type 是clr, 而native crash是win-native
                if (APM.isClrCrash)
                {
                    // The current time in whole seconds since the Unix epoch, stored so that dumps
                    // up to now count as already reported.
                    var sinceEpoch = DateTime.UtcNow - new DateTime(1970, 1, 1);
                    var totalSeconds = (int)sinceEpoch.TotalSeconds;
                    FileUtils.writeLastReportTime(totalSeconds.ToString());
                    ApmLogger.Info("APM beginReportNativeCrashStat isClrCrash");
                    return ;
                }

                // 如果该路径是null 或长度为0，直接返回
                if(this.nativeCrashDirPath == null || this.nativeCrashDirPath.Length == 0)
                {
                    ApmLogger.Error("nativeCrash Path isNullOrEmpty");
                    return ;
                }

                List<long> pathsToBeReport = new List<long>();
                List<long> crashTimeList = FileUtils.getAllFileTime(nativeCrashDirPath);

                // 读取上次的上报时间
                string lastReportTime = FileUtils.getLastReportTime();

                Int64 lastReportTimeStamp = 0;
                // TryParse leaves 0 when the stored text is not a number, and 0 then means report
                // everything.
                Int64.TryParse(lastReportTime, out lastReportTimeStamp);

                // Example: with stored time 1000 and dump times 900 and 1200, only 1200 is
                // reported; with no stored time both are reported.
                if (lastReportTime.Length == 0 || lastReportTimeStamp == 0)
                {
                    foreach (long crashTime in crashTimeList)
                    {
                        pathsToBeReport.Add(crashTime);
                    }
                }
                else
                {
                    foreach (long crashTime in crashTimeList)
                    {
                        if (crashTime > lastReportTimeStamp)
                        {
                            pathsToBeReport.Add(crashTime);
                        }
                    }
                }

                // 给上层结构打点

                foreach(long crashTime in pathsToBeReport)
                {
                    var crashEvent = new CrashEvent();
                    crashEvent.isCatchException = "false";
                    crashEvent.crashType = "win-native";
                    crashEvent.dmpFileCreateTime = crashTime.ToString();
                    ApmLogger.Info("APM beginReportNativeCrashStat dmpFileCreateTime = " + crashTime);
                    APM.getInstance().getEventDispatcher().dispatch(this, crashEvent);
                }

                // The stored time is advanced only when something was reported.
                if(pathsToBeReport.Count > 0)
                {
                    var sinceEpoch = DateTime.UtcNow - new DateTime(1970, 1, 1);
                    var totalSeconds = (int)sinceEpoch.TotalSeconds;
                    FileUtils.writeLastReportTime(totalSeconds.ToString());
                    ApmLogger.Info("APM beginReportNativeCrashStat writeLastReportTime " + totalSeconds);
                }
            }
            catch (Exception ex)
            {
                ApmLogger.Error("apm " + ex.ToString());
                var crashEvent = new CrashEvent();
                crashEvent.crashType = "clr";
                crashEvent.isCatchException = "true";
                // Reported as caught (isCatchException "true"), so repeats with the same tag are
                // throttled; nothing is reported while ManagedCrashPlugins is not started.
                ManagedCrashPlugins.reportCrash(crashEvent, ex, true);
            }
        }
    }
}
