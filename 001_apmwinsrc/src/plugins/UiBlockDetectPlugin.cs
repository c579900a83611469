/*
 * Detects UI thread hangs by checking whether the WPF Dispatcher passed to the constructor runs a
 * trivial task within five seconds. A two-second timer triggers each check. The timer is paused
 * while a check is pending, and a hang dispatches a BlockEvent.
 */
using apm_win.src.common;
using apm_win.src.coreBase;
using System;
using apm_win.src.plugins_event;

using System.Timers;
using System.Windows.Threading;
using System.Threading.Tasks;

namespace apm_win.src.plugins
{
    public class UiBlockDetectPlugin: AbstractPlugin
    {
        /// <summary>
        /// Static, so it is shared by all instances of this plugin.
        /// </summary>
        private static bool isStoped = true;
        private System.Timers.Timer uiBlockDetectTimer;
        /// <summary>
        /// One BlockEvent instance is reused for every hang report.
        /// </summary>
        private BlockEvent blockEvent;
        private Dispatcher dispatcher;

        public UiBlockDetectPlugin(Dispatcher dispatcher)
        {
            blockEvent = new BlockEvent();

            this.dispatcher = dispatcher;
            uiBlockDetectTimer = new System.Timers.Timer(2000);
            uiBlockDetectTimer.Elapsed += beginDetectANR;
            uiBlockDetectTimer.AutoReset = true;
        }

        public override PluginType getPluginType()
        {
            return PluginType.UiBlock;
        }

        public override string getName()
        {
            return "UiBlockDetectPlugin";
        }

        public override bool setup()
        {
            ApmLogger.Info("UiBlockDetectPlugin setup");
            return true;
        }

        public override void start()
        {
            if (isStoped)
            {
                ApmLogger.Info("UiBlockDetectPlugin start");
                this.uiBlockDetectTimer?.Start();
                isStoped = false;
            }
        }

        public override void stop()
        {
            if (!isStoped)
            {
                ApmLogger.Info("UiBlockDetectPlugin stop");
                this.uiBlockDetectTimer?.Stop();
                isStoped = true;
            }
        }

        /// <summary>
        /// An async void timer handler; after the check it restarts the timer only if stop() was
        /// not called in the meantime.
        /// </summary>
        public async void beginDetectANR(Object source, ElapsedEventArgs e)
        {
            this.uiBlockDetectTimer?.Stop();
            bool isHang = await CheckDispatcherHangAsync(this.dispatcher);
            if (!isHang)
            {
                if (!isStoped) this.uiBlockDetectTimer?.Start();
                return;
            }

            if (!isStoped) this.uiBlockDetectTimer?.Start();
        }

        public async Task<bool> CheckDispatcherHangAsync(Dispatcher dispatcher)
        {
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            // Posts a no-op to the UI thread; if that thread is blocked, the task stays
            // incomplete.
            dispatcher.InvokeAsync(() => tcs.TrySetResult(true)); // 在主线程上执行任务设置结果为true

            // 使用Task.WhenAny来等待任务完成或超时
            await Task.WhenAny(tcs.Task, Task.Delay(TimeSpan.FromSeconds(5))); // 设置超时时间为5秒

            // The hang is dispatched only when reporting is on, but the result is returned either
            // way; dispatching requires APM to be initialized.
            if (!tcs.Task.IsCompleted && APM.isReportStat)
            {
                ApmLogger.Info("cause ANR");
                blockEvent.isUiBlock = true;
                APM.getInstance().getEventDispatcher().dispatch(this, blockEvent);
            }
            return !tcs.Task.IsCompleted; // 如果任务未完成表示主线程被卡住
        }

    }
}
