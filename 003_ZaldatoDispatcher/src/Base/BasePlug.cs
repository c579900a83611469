/*
 * Abstract base for UI plugins. Every instance registers itself in a static list when constructed,
 * builds its views the first time it is activated, and forwards tasks and connection checks to
 * Market.Instance. StartHandle broadcasts a handle request through OnHandle to every registered
 * plugin, the caller included.
 */
using Zaldato.DataCore;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Structs;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Zaldato.Dispatcher.Base
{
    /// <summary>
    /// 基础任务插件
    /// 插件UI 命名规范 插件名+ 头部、主体内容等
    /// </summary>
    public abstract class BasePlug : BaseViewModel, IDisposable
    {

        private FrameworkElement _headView;
        private FrameworkElement _contentView;
        private bool _contentHasChild;
        private bool _isActived;
        /// <summary>
        /// The header width is 296 until a subclass or a binding sets another value.
        /// </summary>
        private double _headerViewWidth = 296;

        /// <summary>
        /// The base constructor runs before a subclass's constructor body, so a plugin is in the
        /// shared list, and can receive StartHandle broadcasts, from that point on.
        /// </summary>
        public BasePlug()
        {
            _plugs.Add(this);
        }

        /// <summary>
        /// 序号
        /// </summary>
        public int Index { get; protected internal set; }
        /// <summary>
        /// 插件的显示名称
        /// </summary>
        public String DisplayName { get; protected internal set; }
        /// <summary>
        /// 插件的显示图标
        /// </summary>
        public FrameworkElement EntryIcon { get; protected internal set; }
        /// <summary>
        /// 已经初始化标识
        /// </summary>
        protected Boolean HasInitialized { get; private set; }
        /// <summary>
        /// 插件UI 头部
        /// </summary>
        public FrameworkElement HeadView
        {
            get
            {
                return this._headView;
            }
            set
            {
                this._headView = value;
                base.OnPropertyChanged(p => HeadView);
            }
        }
        /// <summary>
        /// 插件UI 主体内容
        /// </summary>
        public FrameworkElement ContentView
        {
            get
            {
                return this._contentView;
            }
            set
            {
                this._contentView = value;
                base.OnPropertyChanged(p => ContentView);
            }
        }
        /// <summary>
        /// 左侧头部是否展开
        /// </summary>
        public virtual Boolean ContentHasChild
        {
            get
            {
                return this._contentHasChild;
            }
            set
            {
                this._contentHasChild = value;
                base.OnPropertyChanged(p => ContentHasChild);
            }
        }
        /// <summary>
        /// 插件是否被激活
        /// </summary>
        public virtual Boolean IsActived
        {
            get
            {
                return this._isActived;
            }
            set
            {
                this._isActived = value;
                base.OnPropertyChanged(p => IsActived);
                // Only the first activation builds the UI. HasInitialized is set before
                // InitializeView runs, so setting IsActived again from inside InitializeView does
                // not start a second build. Deactivating and then reactivating never rebuilds.
                // Listeners receive the IsActived change notification before InitializeView runs.
                if (_isActived && !HasInitialized)
                {
                    HasInitialized = true;
                    InitializeView();
                }

            }
        }

        public double HeaderViewWidth
        {
            get
            {
                return this._headerViewWidth;
            }
            set
            {
                this._headerViewWidth = value;
                base.OnPropertyChanged(p => HeaderViewWidth);
            }
        }

        /// <summary>
        /// 初始化界面
        /// </summary>
        protected abstract void InitializeView();
        /// <summary>
        /// 动作响应事件
        /// </summary>
        /// <param name="actionType">动作类型</param>
        /// <param name="e">事件参数</param>
        public abstract void OnAction(ActionTypes actionType, TaskResult e);
        /// <summary>
        /// 外部处理事件
        /// </summary>
        /// <param name="handleType">处理类型</param>
        /// <param name="data">处理数据</param>
        public abstract void OnHandle(HandleTypes handleType, HandleParamer data);

        /// <summary>
        /// 开始执行动作
        /// </summary>
        /// <param name="actionType">动作类型</param>
        /// <param name="para">动作参数</param>
        public Object StartAction(ActionTypes actionType, ActionParamer para = default)
        {
            // Returns null when no Market instance exists; otherwise returns whatever RunTask
            // returns for the action.
            if (Market.Instance == null)
            {
                return null;
            }
            return Market.Instance.RunTask(actionType, para);
        }

        public void StopCheckConnection()
        {
            // Like CheckConnection, does nothing when no Market instance exists.
            if (Market.Instance == null)
            {
                return ;
            }
            Market.Instance.StopCheckConnection();
        }

        public void CheckConnection()
        {
            if (Market.Instance == null)
            {
                return;
            }
            Market.Instance.CheckConnection();
        }



        /// <summary>
        /// 日志监控
        /// </summary>
        /// <param name="typ">日志类型</param>
        /// <param name="para">操作参数</param>
        public void Log(LogTypes typ, ActionParamer para)
        {
            // Passes the log type and parameters straight to Market.Instance.Monitor.
            Market.Instance.Monitor(typ, para);
        }
        /// <summary>
        /// 处理
        /// </summary>
        /// <param name="handleType">处理类型</param>
        /// <param name="data">需要处理的数据</param>
        public void StartHandle(HandleTypes handleType, HandleParamer data = default)
        {
            // Calls OnHandle on every registered plugin in registration order, including this one;
            // when data is omitted, each plugin receives the type's default value.
            _plugs.ForEach(p => p.OnHandle(handleType, data));
        }
        /// <summary>
        /// 回收资源
        /// </summary>
        public abstract void Dispose();

        /// <summary>
        /// 服务对象列表
        /// </summary>
        private static List<BasePlug> _plugs = new List<BasePlug>();

        /// <summary>
        /// 释放服务对象
        /// </summary>
        ~BasePlug()
        {
            _plugs.Remove(this);
        }

    }
}
