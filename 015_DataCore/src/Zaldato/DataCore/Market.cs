/*
 * Central hub of the data layer: a lazily created singleton that, when built, finds every concrete
 * BaseTask subclass in this assembly by reflection. It creates one instance of each and later
 * sends RunTask calls to whichever tasks list the requested action type. InitConnect hooks it to
 * NetMarket's events. Incoming server messages are then sorted by their data.type and handed
 * either to a specific manager or out through the ReceivedData event. Connection changes update
 * the stored connection data and a connected flag, which an optional timer reads to force a
 * reconnect while the link is down. Initialize must run before InitConnect, since every handler
 * dispatches through Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Zaldato.AppCenter;
using Zaldato.ChannelNetwork;
using Zaldato.ChannelNetwork.Connection;
using Zaldato.CommonHelper.Collections;
using Zaldato.DataCommon;
using Zaldato.DataCore.Downloader;
using Zaldato.DataCore.Message;
using Zaldato.DataCore.Tasks;
using Zaldato.DataModel;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Structs;
using Zaldato.DB;
using Zaldato.DB.Common;
using Newtonsoft.Json.Linq;

namespace Zaldato.DataCore
{
    /// <summary>
    /// Signature of ReceivedData; the action type tells listeners how to read the TaskResult, for
    /// example JObjectData for group and call pushes and Data for network state.
    /// </summary>
    public delegate void ReceivedDataHandler(ActionTypes acitonType, TaskResult e);
    /// <summary>
    /// Signature of ReceivedDevData, raised through OnReceivedDevData with a developer message
    /// category and its timestamped JSON.
    /// </summary>
    public delegate void ReceivedDevDataHandler(DevDataType type, TimestampedObject<JObject> data);

    public sealed class Market
    {
        /// <summary>
        /// Set once by Initialize and never cleared; every network handler below dispatches through
        /// it.
        /// </summary>
        public static Market Instance { get; private set; }
        /// <summary>
        /// Filled once in the constructor with one instance of each discovered task type; RunTask
        /// only reads it.
        /// </summary>
        private List<BaseTask> _tasks;
        /// <summary>
        /// Created on the first successful connect and updated in place afterwards, so listeners
        /// that got it through HandlerNetState hold the same object across reconnects.
        /// </summary>
        private ConnectData data;
        /// <summary>
        /// Written by ConnectChanged on the network side and read by the check timer on a
        /// thread-pool thread, hence volatile.
        /// </summary>
        private volatile bool isConnected;
        /// <summary>
        /// At most one check timer exists; it is replaced or disposed only under
        /// checkConnectionSync.
        /// </summary>
        private System.Threading.Timer checkConnectionTimer;
        private readonly object checkConnectionSync = new object();

        /// <summary>
        /// Longer than a connect attempt may take, so a check does not cut one short.
        /// </summary>
        private const int CheckConnectionIntervalMs = 15000;

        /// <summary>
        /// 接收网络&数据库消息
        /// </summary>
        public event ReceivedDataHandler ReceivedData;
        public event ReceivedDevDataHandler ReceivedDevData;

        /// <summary>
        /// Private, so Initialize is the only way to create the singleton, and task discovery
        /// happens once here.
        /// </summary>
        private Market()
        {
            InitializeTaskList();
        }

        /// <summary>
        /// A type qualifies if it is a class deriving from BaseTask other than BaseTask itself;
        /// abstract ones pass this test too, and their creation failure is caught and reported per
        /// type so the rest still load.
        /// </summary>
        private void InitializeTaskList()
        {
            try
            {
                _tasks = new List<BaseTask>();
                var type = typeof(BaseTask);
                // GetTypes throws ReflectionTypeLoadException if any type in the assembly cannot
                // be loaded; in that case no task is registered and each loader error is reported
                // by the outer catch.
                var types = Assembly.GetExecutingAssembly().GetTypes();
                foreach (var item in types)
                {
                    if (type != item && type.IsAssignableFrom(item) && item.IsClass)
                    {
                        try
                        {
                            // Resolving with throwOnError true makes a failed lookup throw into
                            // the per-type catch rather than pass null to CreateInstance; each
                            // task needs a public parameterless constructor.
                            var task = (BaseTask)Activator.CreateInstance(Type.GetType(item.FullName, true));
                            _tasks.Add(task);
                        }
                        catch (Exception exCreate)
                        {
                            BasicServiceBase<AppCenterHelper>.Instance.TrackError(exCreate, null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only loader failures are reported here; any other exception leaves the list with
                // whatever tasks were added before it.
                if (ex is ReflectionTypeLoadException exReflectionTypeLoad)
                {
                    var loaderExceptions = exReflectionTypeLoad.LoaderExceptions;
                    for (var i = 0; i < loaderExceptions.Count(); i++)
                    {
                        BasicServiceBase<AppCenterHelper>.Instance.TrackError(loaderExceptions[i], null);
                    }
                }
            }
        }

        /// <summary>
        /// A second call keeps the existing instance, so tasks are discovered only once; it always
        /// returns true.
        /// </summary>
        public static bool Initialize()
        {
            Instance = Instance ?? new Market();
            return true;
        }

        #region DIY初始化
        /// <summary>
        /// 向服务器发送连接请求
        /// </summary>
        public void InitConnect()
        {
            // Each call adds another subscription to each event, so InitConnect is meant to be
            // called once or every handler runs once per call.
            NetMarket.Instance.DevToolsMessage += Instance.DevMessage;
            NetMarket.Instance.ReceiveMessageHandler += Instance.ReceiveMessageHandler;
            NetMarket.Instance.ConnectChanged += Instance.ConnectChanged;
            NetMarket.Instance.Resetted += Instance.Resetted;

            // The connect runs on a background task so the caller returns at once.
            Task.Factory.StartNew(() =>
            {
                NetMarket.Instance.InitConnect();
            });
        }

        /// <summary>
        /// Expects the pushed message to carry a data object with a string type field; a type that
        /// does not parse to DataType, or parses to a value without a case, is dropped silently.
        /// </summary>
        private void ReceiveMessageHandler(JObject mObj)
        {
            // Outside release builds the raw message is also recorded as Incoming for the
            // developer log, before dispatch.
            if(!ApplicationProperties.Instance.IsRelease)
            {
                DevIncommingMessage(mObj);
            }
            var data = mObj.Value<JObject>("data");
            // TryParse here is case-sensitive: "ChatMessage" goes to MessageManager while
            // "chatmessage" fails to parse and the message is ignored.
            if (Enum.TryParse(data.Value<string>("type"), out DataType type))
            {
                switch (type)
                {
                    case DataType.SignupSuccess:
                    case DataType.SignupFail:
                    case DataType.ResetSuccess:
                        {
                            AccountMessageManager.Instance.HandleMessage(data);
                            break;
                        }
                    case DataType.CreateGroup:
                    case DataType.GroupUpdate:
                    case DataType.GroupMember:
                        {
                            // Group changes are not handled here but raised as GroupMessage, with
                            // the data object in JObjectData.
                            Instance.OnReceivedData(ActionTypes.GroupMessage, new TaskResult { JObjectData = data });
                            break;
                        }
                    case DataType.Contacts:
                    case DataType.ContactUpdate:
                        {
                            ContactsManager.Instance.HandleMessage(data);
                            break;
                        }
                    case DataType.ChatMessage:
                        {
                            MessageManager.Instance.HandleMessage(data);
                            break;
                        }
                    case DataType.Story:
                        {
                            ForStoryTask.Instance.ReceiveStoryMessage(data);
                            break;
                        }
                    case DataType.SignupStructure:
                        {
                            NetMarket.Instance.HandleImodns(data);
                            break;
                        }
                    case DataType.av:
                    case DataType.avconv:
                    case DataType.groupav:
                        {
                            // Call signalling pushes go to the call centre, which listens for Callkit.
                            Instance.OnReceivedData(ActionTypes.Callkit, new TaskResult { JObjectData = data });
                            break;
                        }
                }
            }

        }

        /// <summary>
        /// Arg1 is the new connected state; Arg2 holds the connection details and is read only when
        /// connected.
        /// </summary>
        private void ConnectChanged(object sender, EventArg<bool, ConnectionData> e)
        {
            isConnected = e.Arg1;
            if (e.Arg1)
            {
                if (data == null)
                {
                    data = new ConnectData()
                    {
                        IsLocalHost = e.Arg2.IsLocalHost,
                        ResetDispatcher = e.Arg2.ResetDispatcher,
                        IsSignOff = e.Arg2.IsSignOff,
                        Host = e.Arg2.Host,
                    };
                }else
                {
                    data.IsLocalHost = e.Arg2.IsLocalHost;
                    data.ResetDispatcher = e.Arg2.ResetDispatcher;
                    data.IsSignOff = e.Arg2.IsSignOff;
                    data.Host = e.Arg2.Host;
                }

                // Subscribers get the same ConnectData object each time, so a reference kept from
                // an earlier event shows the newest values.
                Instance.OnReceivedData(ActionTypes.HandlerNetState, new TaskResult { Data = data });
            }
            else
            {
                // On disconnect the stored data is left as it was and only NetworkNotAvailable is
                // raised.
                Instance.OnReceivedData(ActionTypes.NetworkNotAvailable, new TaskResult { });
            }
        }

        /// <summary>
        /// Group state is reset first, and only then are subscribers told through GroupPullOn to
        /// pull groups again.
        /// </summary>
        private void Resetted(object sender, EventArgs e)
        {
            ForChatersTask.Instance.ResettedGroup();
            Instance.OnReceivedData(ActionTypes.GroupPullOn, new TaskResult());
        }
        #endregion DIY初始化结束.

        /// <summary>
        /// 在程序关闭时会自动调用的方法集合
        /// </summary>
        public static void Exit()
        {
            DBMarket.Instance.Execute(DBActionTypes.CloseDB, new ActionParamer());
        }

        /// <summary>
        /// 向外抛出事件，通知接收的消息
        /// </summary>
        /// <param name="actionType">消息的类型</param>
        /// <param name="e">消息内容</param>
        internal void OnReceivedData(ActionTypes actionType, TaskResult e = default)
        {
            // Runs on whichever thread raised the underlying network event; with no subscribers
            // the notification is dropped.
            ReceivedData?.Invoke(actionType, e);
        }

        #region 开发者消息监控
        private void DevIncommingMessage(JObject mObj)
        {
            DevMessageManager.Instance.HandlerDevMessage(DevDataType.Incoming, new TimestampedObject<JObject>(mObj));
        }

        /// <summary>
        /// Network-side developer messages are forwarded only outside release builds, matching the
        /// check in ReceiveMessageHandler.
        /// </summary>
        private void DevMessage(object sender, EventArg<DevDataType, TimestampedObject<JObject>> e)
        {
            if (!ApplicationProperties.Instance.IsRelease)
            {
                DevMessageManager.Instance.HandlerDevMessage(e.Arg1, e.Arg2);
            }
        }

        /// <summary>
        /// Internal so other data-core classes can publish developer data through the singleton to
        /// ReceivedDevData subscribers.
        /// </summary>
        internal void OnReceivedDevData(DevDataType type, TimestampedObject<JObject> data)
        {
            ReceivedDevData?.Invoke(type, data);
        }
        #endregion 开发者消息监控结束


        /// <summary>
        /// Every task whose ActionGroup lists the action runs, in discovery order, and only the
        /// last task's result is returned; with no matching task the result is null.
        /// </summary>
        public object RunTask(ActionTypes actionType, ActionParamer para)
        {
            var tasks = _tasks.FindAll(task =>
            {
                return task.ActionGroup.Contains(actionType);
            });

            if (tasks != null && tasks.Count >= 0)
            {
                object result = null;
                foreach (var task in tasks)
                {
                    result = task.StartTask(actionType, para);
                }

                return result;
            }
            else
            {
                return "This task has not been implemented！";
            }
        }

        /// <summary>
        /// While a chat is open (START_CHAT_CHECK_CONNECTION on), a lost connection is tried again
        /// at once rather than after the reconnect delay, and then at each interval until
        /// StopCheckConnection.
        /// </summary>
        public void CheckConnection()
        {
            if (!ApplicationSettings.Instance.StartChatCheckConnection)
            {
                return;
            }
            // Disposing the old timer first means a repeated call restarts the schedule instead of
            // stacking timers.
            lock (checkConnectionSync)
            {
                checkConnectionTimer?.Dispose();
                // A due time of 0 makes the first check fire at once on a pool thread, then every
                // CheckConnectionIntervalMs.
                checkConnectionTimer = new System.Threading.Timer(_ =>
                {
                    if (!isConnected)
                    {
                        NetMarket.Instance.Reconnect(true, "check_connection", false, true);
                    }
                }, null, 0, CheckConnectionIntervalMs);
            }
        }

        /// <summary>
        /// With no timer running this only sets the field to null again.
        /// </summary>
        public void StopCheckConnection()
        {
            lock (checkConnectionSync)
            {
                checkConnectionTimer?.Dispose();
                checkConnectionTimer = null;
            }
        }

        public void Monitor(LogTypes typ, ActionParamer parms)
        {
            NetMarket.Instance.Monitor(typ, parms);
        }

        /// <summary>
        /// 是否使用本地环境
        /// </summary>
        public bool IsLocalHost
        {
            // Reads live from NetMarket rather than the cached ConnectData, so it does not depend
            // on ConnectChanged having run.
            get { return NetMarket.Instance.GetConnectionData().IsLocalHost; }
        }


        /// <summary>
        /// 获取ssid
        /// </summary>
        public string SSID
        {
            get
            {
                return NetMarket.Instance.GetSSID();
            }
        }

        /// <summary>
        /// http下载
        /// </summary>
        public Downloader.HttpsDownloader HttpsDownloader
        {
            get { return Downloader.HttpsDownloader.Instance; }
        }

        /// <summary>
        /// 图片缓存url做键值，以保存图片
        /// </summary>
        public PixelDownloader PixelDownloader
        { get { return Downloader.PixelDownloader.Instance; } }

        public HttpsDownloaderV2 HttpsDownloaderV2
        { get { return HttpsDownloaderV2.Instance; } }

        /// <summary>
        /// Each category maps to its own DevMessageManager store, Incoming to the processed-message
        /// store; any other type yields null.
        /// </summary>
        public IEnumerable<TimestampedObject<JObject>> GetDevMessages(DevDataType type)
        {
            switch (type)
            {
                case DevDataType.Received:
                    return DevMessageManager.Instance.GetReceivedMessages();
                case DevDataType.Incoming:
                    return DevMessageManager.Instance.GetProcessedMessages();
                case DevDataType.Sent:
                    return DevMessageManager.Instance.GetSentMessages();
                default:
                    return null;
            }
        }
    }
}
