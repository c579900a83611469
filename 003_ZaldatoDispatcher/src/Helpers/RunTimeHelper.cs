/*
 * Stores a run marker in ApplicationSettings.LastRunTime when the app starts and clears it when
 * the app exits. If a start finds a marker still set, the previous run never reached NoteForExit.
 * A pool thread then scans the Windows Application event log for recent error entries that mention
 * the desktop executable and logs them. NoteForStart must come before NoteForExit in a session,
 * because exit clears what start wrote.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using Zaldato.AppCenter;
using Zaldato.CommonLog;
using Zaldato.DataCommon;

namespace Zaldato.Dispatcher.Helpers
{
    public class RunTimeHelper
    {
        public static void NoteForStart()
        {
            long tick = NoteRunTime(true);
            if (tick > 0)
            {
                // The event log is read on a pool thread, off the thread that called NoteForStart.
                ThreadPool.QueueUserWorkItem(o =>
                {
                    // tick holds the stored time as absolute ticks, so adding it to
                    // DateTime.MinValue (tick 0) rebuilds that DateTime.
                    DateTime start = DateTime.MinValue;
                    GetErrorInfo(start.AddTicks(tick));
                }
                );
            }
        }

        public static void NoteForExit()
        {
            NoteRunTime(false);
        }

        private static long NoteRunTime(bool isStart = false)
        {
            long ticksResult = 0;

            DateTime lastDateTime = DateTime.Now;

            string lastTimeStr = ApplicationSettings.Instance.LastRunTime;
            
            if (isStart)
            {
                // Both the parse and the ToString below use the current culture, so the marker
                // round-trips as long as the culture does not change between runs.
                if (DateTime.TryParse(lastTimeStr, out lastDateTime))
                {
                    ticksResult = lastDateTime.Ticks;
                }
                // The marker is overwritten after it is read, so the next start sees this run's
                // start time unless exit clears it first.
                ApplicationSettings.Instance.LastRunTime = DateTime.Now.ToString();
            }
            else
            {
                if (DateTime.TryParse(lastTimeStr, out lastDateTime))
                {
                    ticksResult = (DateTime.Now - lastDateTime).Ticks;
                }
                // An empty marker fails TryParse at the next start, so NoteRunTime returns 0 and
                // no scan happens.
                ApplicationSettings.Instance.LastRunTime = "";
            }

            return ticksResult;
        }

        private static void GetErrorInfo(DateTime start)
        {
            try
            {
                // The loop treats the highest index of Entries as the newest entry and walks
                // backwards in time.
                EventLog myLog = new EventLog {Log = "Application"};
                var entries = myLog.Entries;

                StringBuilder info = new StringBuilder();

                int currentFind = 0;
                for (int i = entries.Count - 1; i >= 0; i--)
                {
                    // The scan stops at the first entry written more than six seconds before the
                    // cutoff. The cutoff starts at the previous run's start time.
                    if (entries[i].TimeWritten < start.AddSeconds(-6))
                    {
                        break;
                    }

                    // Only Error entries whose message names ZaldatoDesktopApp.exe count as
                    // matches.
                    if (entries[i].EntryType != EventLogEntryType.Error || !entries[i].Message.Contains("ZaldatoDesktopApp.exe"))
                    {
                        continue;
                    }

                    // The cutoff moves to the match's time, so later iterations stop six seconds
                    // before this match.
                    start = entries[i].TimeWritten;

                    string[] lines = entries[i].Message.Split('\n');
                    for (int j = 0; j < lines.Length && j < 3;j++)
                    {
                        info.Append(lines[j]);
                    }

                    info.Append(lines.LastOrDefault());

                    info.Append($"[{start:yyyy-MM-dd HHmmss}]");

                    Thread.Sleep(1);

                    LogHelper.Error("【Last Crash Info】"+entries[i].Message);
                    
                    // currentFind is tested before it is incremented. The first match passes at 0
                    // and the second breaks at 1, so at most two entries are logged.
                    if (currentFind >= 1)
                    {
                        break;
                    }

                    currentFind++;
                }
            }
            catch (Exception ex)
            {
                // Any failure while reading the log, such as missing access, goes to
                // AppCenterHelper.TrackError instead of reaching the caller.
                BasicServiceBase<AppCenterHelper>.Instance.TrackError(ex);
            }
        }
    }
}
