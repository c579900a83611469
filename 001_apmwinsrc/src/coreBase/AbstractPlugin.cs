/*
 * Defines the contract each monitoring plugin implements: a name, a PluginType, setup reporting
 * whether loading succeeded, and start and stop. The two crash callbacks have empty bodies and are
 * not virtual.
 */
using System;
using System.Threading;


namespace apm_win.src.coreBase
{
    public abstract class AbstractPlugin
    {

        /**
     * Plugin类型
     */
        public enum PluginType
        {
            /// <summary>
            /// One value per kind of monitoring: managed and native crashes, start time, UI
            /// blocking, CPU and memory.
            /// </summary>
            ClrCrash, NativeCrash, StartTime, UiBlock, Cpu, Memory
        }

        /**
         * 这个Apm插件的名字
         */
        public abstract String getName();

        /**
         * 插件开始启动的地方，主要进行加载资源
         *
         * @return 如果返回true,表示setup成功，插件进入已经加载完毕状态，可以start了。
         */
        public abstract bool setup();
        /**
         * 监控开启，你可以加载一些耗时操作，不要阻塞调用线程。
         */
        public abstract void start();
        /**
         * 监控关闭，你可以加载一些耗时操作，不要阻塞调用线程。
         */
        public abstract void stop();
        /**
         * 当前插件所有的类型
         *
         * @return 返回插件类型对应的介绍
         */
        public abstract PluginType getPluginType();

        public void onJavaCrash(Thread thread)
        {

        }

        public void onNativeCrash(String threadName)
        {

        }

    }
}
