/*
 * Reports app startup time, measured from process start until the main window first renders its
 * content. The caller passes the window to startMonitorAppStartTime; start and stop do nothing.
 */
using apm_win.src.common;
using apm_win.src.coreBase;
using System;
using Newtonsoft.Json;
using System.Diagnostics;
using apm_win.src.plugins_event;
using System.Windows;

namespace apm_win.src.plugins
{
    public class StartTimePlugin : AbstractPlugin
    {
        public StartTimePlugin()
        {
        }

        public override PluginType getPluginType()
        {
            return PluginType.StartTime;
        }

        public override string getName()
        {
            return "StartTimePlugin";
        }

        public override bool setup()
        {
            return true;
        }

        public override void start()
        {
        }

        public override void stop()
        {
        }

        /// <summary>
        /// Must be called before the window's ContentRendered event fires, or no start time is
        /// measured.
        /// </summary>
        public void startMonitorAppStartTime(Window mainWindow)
        {
            mainWindow.ContentRendered += MainWindow_Rendered; // when the windows appears..
        }

        private void MainWindow_Rendered(object sender, EventArgs e)
        {
            if(!(APM.isReportStat))
            {
                ApmLogger.Info("startTime not begin");
                return;
            }

            DateTime startTime = Process.GetCurrentProcess().StartTime;
            // Both times are local; a start at 10:00:00.000 and a render at 10:00:01.2345 give
            // 1234.5 ms.
            double timeDiffInMilliseconds = (DateTime.Now - startTime).TotalMilliseconds;
            ApmLogger.Info("The startTime is " + startTime.ToString() + " the cost time is " + timeDiffInMilliseconds.ToString());

            var startTimeEvent = new StartTimeEvent();
            startTimeEvent.startTime = Math.Round(timeDiffInMilliseconds, 2);
            // Before APM.init completes, the event is queued and then replayed at the end of init.
            if (APM.isInit())
            {
                APM.getInstance().getEventDispatcher().dispatch(this, startTimeEvent);
            }
            else
            {
                APM.addToHandleEvent(startTimeEvent);
            }
        }
    }
}
