/*
 * Fans monitor events out to the registered handlers. Handlers are held in a set and set up once,
 * through setup, during APM init. dispatch hands each event to a thread-pool task that calls every
 * handler in turn.
 */
using System.Threading.Tasks;
using apm_win.src.common;
using System.Collections.Generic;
using apm_win.src.coreBase;
using apm_win.src.plugins_event;

namespace apm_win.src.stat
{
    public class EventDispatcher
    {
        private HashSet<PluginEventHandler> eventHandlers = new HashSet<PluginEventHandler>();

        public void addEventHandler(PluginEventHandler eventHandler)
        {
            this.eventHandlers.Add(eventHandler);
        }

        public void removeEventHandler(PluginEventHandler eventHandler)
        {
            this.eventHandlers.Remove(eventHandler);
        }

        public void setup()
        {
            foreach (PluginEventHandler eventHandler in this.eventHandlers)
            {
                eventHandler.setup();
            }
        }

        public void dispatch(AbstractPlugin plugin, MonitorEvent monitorEvent)
        {
            // Returns immediately; a handler exception ends up in the discarded task rather than
            // reaching the caller.
            Task.Run(() => dispatchSync(plugin, monitorEvent));
        }

        public void dispatchSync(AbstractPlugin plugin, MonitorEvent monitorEvent)
        {
            // Both crash flags are set to true on every event before handlers see it.
            monitorEvent.isJavaCrashed = true;
            monitorEvent.isNativeCrashed = true;

            ApmLogger.Info("apm dispatchSync monitorEvent is " + monitorEvent.title);

            foreach (PluginEventHandler eventHandler in this.eventHandlers)
            {
                eventHandler.onEvent(plugin, monitorEvent);
            }
        }
    }
}
