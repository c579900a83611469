/*
 * Bootstraps and owns the monitoring runtime. An ApmBuilder collects plugins, event handlers and a
 * settings mode, and APM.init builds one shared instance under a lock and runs it. Init runs file
 * checks, then the clock, plugin setup, dispatcher setup and plugin start, then replays stored
 * crash events and events queued before init. Plugins produce MonitorEvents and pass them to the
 * EventDispatcher, which forwards them to each registered PluginEventHandler. Static flags such as
 * isReportStat and reportIntervalSeconds are read directly by the plugins to switch reporting off
 * and to throttle repeats.
 */
using apm_win.src.coreBase;
using apm_win.src.plugins;
using apm_win.src.plugins_event;
using apm_win.src.stat;
using apm_win.src.common;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Windows;

namespace apm_win.src
{
    public class APM
    {
        public APMStatus status = new APMStatus();

        private HashSet<AbstractPlugin> plugins;
        private ApmSettings settings;
        private EventDispatcher eventDispatcher;
        /// <summary>
        /// A HashSet, so adding the same callback twice keeps a single entry.
        /// </summary>
        private HashSet<APMLifecycleCallback> callbacks = new HashSet<APMLifecycleCallback>();

        private static APM instance;
        /// <summary>
        /// Set during init from FileUtils.isClrCrashByCheckingFile before plugins start, so
        /// nativeCrashPlugins can skip reporting dumps.
        /// </summary>
        public static bool isClrCrash = false;
        /// <summary>
        /// Global switch read by the plugins before collecting or dispatching; false stops new
        /// reports.
        /// </summary>
        public static bool isReportStat = true;
        /// <summary>
        /// Throttle window in seconds for repeated caught crashes with the same crash tag; 3600 is
        /// one hour.
        /// </summary>
        public static long reportIntervalSeconds = 3600;
        /// <summary>
        /// Set only after the whole init sequence has finished; isInit checks it.
        /// </summary>
        private static bool isInited = false;
        private static readonly object apmLock = new object();
        /// <summary>
        /// Events raised before init completes; beginDispatchUnhandledEvent replays them at the end
        /// of init.
        /// </summary>
        private static List<MonitorEvent> toDispatchEvents = new List<MonitorEvent>();

        public APM(HashSet<AbstractPlugin> plugins, ApmSettings settings, EventDispatcher eventDispatcher)
        {
            this.plugins = plugins;
            this.settings = settings;
            this.eventDispatcher = eventDispatcher;
        }

        /// <summary>
        /// Collects configuration before init; build hands its own plugin set and dispatcher to APM
        /// by reference, without copying them.
        /// </summary>
        public class ApmBuilder
        {
            private HashSet<AbstractPlugin> plugins = new HashSet<AbstractPlugin>();
            private ApmSettings.Builder settingsBuilder = new ApmSettings.Builder();
            private EventDispatcher eventDispatcher = new EventDispatcher();

            public ApmBuilder()
            {

            }

            /// <summary>
            /// Backed by a HashSet, so adding the same plugin instance again has no effect.
            /// </summary>
            public void use(AbstractPlugin plugin)
            {
                plugins.Add(plugin);
            }

            public void addEventHandler(PluginEventHandler eventHandler)
            {
                eventDispatcher.addEventHandler(eventHandler);
            }

            public void setMode(ApmSettingsMode mode)
            {
                settingsBuilder.mode = mode;
            }

            public APM build()
            {
                return new APM(this.plugins, this.settingsBuilder.build(), this.eventDispatcher);
            }
        }

        /// <summary>
        /// Double-checked locking: the unlocked null test skips the lock once an instance exists,
        /// and the test inside the lock stops two racing threads from both building. A later call,
        /// even with a different builder, is ignored.
        /// </summary>
        public static void init(ApmBuilder builder)
        {
            if (APM.instance == null)
            {
                lock (apmLock)
                {
                    if (APM.instance == null)
                    {
                        FileUtils.ensureFileExist();
                        // Read before plugins start, because nativeCrashPlugins.start checks
                        // APM.isClrCrash.
                        isClrCrash = FileUtils.isClrCrashByCheckingFile();
                        // The instance is assigned before setup and start, so code calling
                        // getInstance during startup gets it, while isInited stays false until the
                        // end.
                        APM.instance = builder.build();
                        APM.instance.initAppUtils();
                        APM.instance.setup();
                        APM.instance.start();
                        // Both replays come after the dispatcher's handlers have run their setup,
                        // so handlers are ready when the events arrive.
                        APM.instance.beginReportApmStatOnStart();
                        APM.instance.beginDispatchUnhandledEvent();
                        isInited = true;
                        ApmLogger.Info("apm init done");
                    }
                }
            }
        }

        /// <summary>
        /// True only once init has fully completed; isInitialized is already true as soon as the
        /// instance is assigned, partway through init.
        /// </summary>
        public static bool isInit()
        {
            return instance != null && isInited;
        }

        //处理init未进行时产生的事件
        public static void addToHandleEvent(MonitorEvent monitorEvent)
        {
            // Null events are logged and dropped; all others wait in toDispatchEvents until init
            // replays them.
            ApmLogger.Info("addToHandleEvent is " + monitorEvent);
            if (monitorEvent != null)
            {
                toDispatchEvents.Add(monitorEvent);
            }
        }

        /// <summary>
        /// Before init this logs an error and returns null, so callers that chain
        /// getEventDispatcher() need init to have run.
        /// </summary>
        public static APM getInstance()
        {
            if(instance != null)
            {
                return instance;
            }
            ApmLogger.Error("must call APM.init first!");
            return null;
        }

        public static void setIsReportStat(bool isReport)
        {
            isReportStat = isReport;
        }
       
        public bool isInitialized()
        {
            return instance != null;
        }
        public void addLifecycleCallback(APMLifecycleCallback callback)
        {
            this.callbacks.Add(callback);
        }

        public void removeLifecycleCallback(APMLifecycleCallback callback)
        {
            this.callbacks.Remove(callback);
        }

        private void initAppUtils()
        {
            Clock.init();
        }

        /// <summary>
        /// Order is plugins, then the dispatcher's handlers, then lifecycle callbacks; plugin setup
        /// return values are ignored.
        /// </summary>
        private void setup()
        {
            foreach (AbstractPlugin plugin in this.plugins)
            {
                plugin.setup();
            }

            this.eventDispatcher.setup();

            foreach (APMLifecycleCallback lifecycleCallback in this.callbacks)
            {
                lifecycleCallback.onSetup();
            }
        }

        public void start()
        {
            foreach (AbstractPlugin plugin in this.plugins)
            {
                plugin.start();
            }
        }

        public void stop()
        {
            foreach (AbstractPlugin plugin in this.plugins)
            {
                plugin.stop();
            }
        }

        /// <summary>
        /// Starts only the plugins whose getPluginType matches; stop(pluginType) uses the same
        /// filter.
        /// </summary>
        public void start(AbstractPlugin.PluginType pluginType)
        {
            foreach (AbstractPlugin plugin in this.plugins)
            {
                if (plugin.getPluginType() == pluginType)
                {
                    plugin.start();
                }
            }
        }

        public void stop(AbstractPlugin.PluginType pluginType)
        {
            foreach (AbstractPlugin plugin in this.plugins)
            {
                if (plugin.getPluginType() == pluginType)
                {
                    plugin.stop();
                }
            }
        }

        public EventDispatcher getEventDispatcher()
        {
            return eventDispatcher;
        }

        public void addEventHandler(PluginEventHandler eventHandler)
        {
            this.eventDispatcher.addEventHandler(eventHandler);
        }

        public void removeEventHandler(PluginEventHandler eventHandler)
        {
            this.eventDispatcher.removeEventHandler(eventHandler);
        }

        // apm 初始化后上报文件中保存的崩溃数据
        public void beginReportApmStatOnStart()
        {
            if (!isReportStat)
            {
                ApmLogger.Info("beginReportApmStatOnStart disable");
                return;
            }

            // Only stored events titled CrashEvent are dispatched, each attributed to a fresh
            // ManagedCrashPlugins instance; other titles are skipped.
            List<MonitorEvent> events = FileUtils.getAllEventFromFile();
            foreach (MonitorEvent monitorEvent in events)
            {
                if (monitorEvent.title == "CrashEvent")
                {
                    ApmLogger.Info("apm beginReportApmStatOnStart event is " + monitorEvent.title);
                    eventDispatcher.dispatch(new ManagedCrashPlugins(), monitorEvent);
                }
            }
        }
        /// <summary>
        /// Queued events are dispatched with a null plugin, so handlers must accept a null plugin
        /// argument.
        /// </summary>
        public void beginDispatchUnhandledEvent()
        {
            foreach (MonitorEvent monitorEvent in toDispatchEvents)
            {
                if (monitorEvent != null)
                {
                    eventDispatcher.dispatch(null, monitorEvent);
                }
            }
        }


        /// <summary>
        /// Lifecycle hooks; setup() calls onSetup on each registered callback.
        /// </summary>
        public interface APMLifecycleCallback
        {
            void onSetup();
            void onStart();
            void onStop();
        }
    }
}
