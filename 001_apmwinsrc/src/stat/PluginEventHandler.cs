/*
 * Receives plugin output: setup prepares state, and onEvent receives each event together with its
 * plugin.
 */
using apm_win.src.coreBase;

namespace apm_win.src.stat
{
    public interface PluginEventHandler
    {
        /**
    * 初始化相关变量
    */
        void setup();

        /**
         * 接收数据的地方
         */
        void onEvent(AbstractPlugin plugin, MonitorEvent monitorEvent);
    }
}
