/*
 * Holds one process-wide dispatcher that registers plugins, listens to the data center's market
 * events and raises them again. Initialize must succeed first: it starts the market, adds the main
 * plugin and hooks the two market events. LoadPlugModule then appends plugins found on disk,
 * sorted by Index. Each data packet from the market goes to every registered plugin's OnAction,
 * except GetAccountData, and then to ReceivedData subscribers; device data goes straight to
 * ReceivedDevData. Dispose exits the market, unhooks both events and disposes every registered
 * plugin.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Reflection;
using Zaldato.DataModel.Structs;
using Zaldato.DataModel.Enums;
using Zaldato.Dispatcher.Base;
using Zaldato.CommonLog;
using Zaldato.CommonHelper.Collections;
using Zaldato.DataCore;
using Newtonsoft.Json.Linq;

namespace Zaldato.Dispatcher
{
    public class Manager
    {
        /// <summary>
        /// 数据回包回调
        /// </summary>
        /// <param name="acitonType"></param>
        /// <param name="e"></param>
        public delegate void ReceivedDataHandler(ActionTypes acitonType, TaskResult e);
        public event ReceivedDataHandler ReceivedData;

        /// <summary>
        /// 设备数据回调
        /// </summary>
        /// <param name="type"></param>
        /// <param name="data"></param>
        public delegate void ReceivedDevDataHandler(DevDataType type, TimestampedObject<JObject> data);
        public event ReceivedDevDataHandler ReceivedDevData;

        /// <summary>
        /// 功能插件列表
        /// </summary>
        public List<BasePlug> _plugs = new List<BasePlug>() { };

        private static Manager _instance;

        private static object lockObj = new object();

        private Manager() { }

        /// <summary>
        /// 实体
        /// </summary>
        public static Manager Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both passed the outer test from each
                // creating one.
                if (_instance == null)
                {
                    lock (lockObj)
                    {
                        if (_instance == null)
                        {
                            _instance = new Manager();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// 插件主体
        /// </summary>
        /// <remarks>需要调用其下方法</remarks>
        internal BasePlug Plug { get { return this._plugs.FirstOrDefault(); } }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="main">实现类</param>
        public bool Initialize(BasePlug main)
        {
            // Nothing is registered or subscribed unless the market initializes, and the caller
            // gets false in that case.
            if (DataCore.Market.Initialize())
            {
                if (!this._plugs.Contains(main))
                {
                    this._plugs.Add(main);
                }
                // Removing before adding leaves one subscription per event, so a repeated
                // Initialize does not deliver each packet twice.
                DataCore.Market.Instance.ReceivedData -= Instance_ReceivedData;
                DataCore.Market.Instance.ReceivedData += Instance_ReceivedData;
                DataCore.Market.Instance.ReceivedDevData -= Instance_ReceivedDevData;
                DataCore.Market.Instance.ReceivedDevData += Instance_ReceivedDevData;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 建立长连接
        /// </summary>
        public void InitConnect()
        {
            DataCore.Market.Instance.InitConnect();
        }

        /// <summary>
        /// 数据中心转发数据
        /// </summary>
        /// <param name="e"></param>
        private void Instance_ReceivedData(ActionTypes actionType, TaskResult e)
        {
            try
            {
                // Account-data results skip the plugins but are still raised on ReceivedData
                // below.
                if (actionType != ActionTypes.GetAccountData)
                    this._plugs.ForEach(p =>
                    {
                        // Each plugin call is wrapped on its own, so an exception in one plugin is
                        // discarded and the others still receive the packet.
                        try
                        {
                            p.OnAction(actionType, e);
                        }
                        catch (Exception)
                        {
                        }
                    });
                ReceivedData?.Invoke(actionType, e);
            }
            catch (Exception)
            {

            }
        }

        private void Instance_ReceivedDevData(DevDataType type, TimestampedObject<JObject> data)
        {
            ReceivedDevData?.Invoke(type, data);
        }

        /// <summary>
        /// 加载插件
        /// </summary>
        public List<BasePlug> LoadPlugModule()
        {
            List<BasePlug> result = new List<BasePlug>();
            try
            {
                LogHelper.Info("LoadPlugModule start");
                // Only the top level of the Plugs folder under the application base directory is
                // scanned, for files named Zaldato.*.dll.
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugs");
                // A missing Plugs folder returns null rather than an empty list, and nothing is
                // added to _plugs.
                if (!Directory.Exists(path))
                {
                    return null;
                }
                List<string> files = Directory.GetFiles(path, "Zaldato.*.dll", SearchOption.TopDirectoryOnly).ToList();
                // Every matching file is loaded before any type is inspected. A file that fails to
                // load throws to the outer handler, so this call then adds no plugins.
                var assemblies = files.Select(p => Assembly.LoadFile(p)).ToList();
                foreach (var assembly in assemblies)
                {
                    // A type-loading failure in one assembly is logged and only that assembly is
                    // skipped.
                    try
                    {
                        var types = assembly.GetTypes();
                        foreach (var type in types)
                        {
                            // Only types whose direct base class is BasePlug qualify, and only the
                            // first such type per assembly is created.
                            if (type.BaseType == typeof(BasePlug))
                            {
                                result.Add((BasePlug)Activator.CreateInstance(type));
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Error("[LoadPlugModule error]:", ex);
                    }
                }
                // Plugins found in this call are sorted by ascending Index and appended after
                // those already registered; for example, Index values 3, 1, 2 are appended as 1,
                // 2, 3.
                result = result.OrderBy(v => v.Index).ToList();
                this._plugs.AddRange(result);
                LogHelper.Info(string.Format("LoadPlugModule Finish,plug count={0}", result.Count));
            }
            catch (Exception ex)
            {
                LogHelper.Error("[LoadPlugModule error]:", ex);
            }
            return result;
        }

        /// <summary>
        /// 退出
        /// </summary>
        public void Dispose()
        {
            // The market is exited first, and the handlers are removed only if an instance still
            // exists after Exit.
            DataCore.Market.Exit();

            if (DataCore.Market.Instance != null)
            {
                // Removing a new delegate built from the same method detaches the earlier
                // subscription, because delegate equality compares target and method.
                DataCore.Market.Instance.ReceivedData -= new DataCore.ReceivedDataHandler(Instance_ReceivedData);
                DataCore.Market.Instance.ReceivedDevData -= new DataCore.ReceivedDevDataHandler(Instance_ReceivedDevData);
            }

            this._plugs.ForEach(p =>
            {
                p.Dispose();
            });
        }

        /// <summary>
        /// wifi的ssid
        /// </summary>
        public string SSID
        {
            get
            {
                return Market.Instance.SSID;
            }
        }

        public IEnumerable<TimestampedObject<JObject>> GetDevMessages(DevDataType type)
        {
            return Market.Instance.GetDevMessages(type);
        }
    }
}
