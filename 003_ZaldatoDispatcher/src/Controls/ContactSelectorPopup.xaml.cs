/*
 * Shows a popup list of recent contacts that the user can search and multi-select, and reports the
 * choice through OkCommand and OkEvent. Each time it opens, it asks Manager's plug for recent
 * contacts, optionally puts a helper contact at the front, and queues UpdateDatas at idle
 * priority. UpdateDatas filters the list by ContactsDataMode and wraps each contact in an
 * ExtraHeadModel. When a GroupModel is set, it also marks or adds that group's members. Per-row
 * IsSelected notifications keep SelectedContacts in sync, and in forward-message mode, HeadModel
 * privacy changes clear selections. A sorted, grouped and filtered collection view over
 * SearchResults drives the list and the no-results flag.
 */
using Zaldato.CommonControls;
using Zaldato.CommonHelper;
using Zaldato.Dispatcher.Base;
using Zaldato.Dispatcher.Command;
using Zaldato.Dispatcher.Controls;
using Zaldato.Dispatcher.Helpers;
using Zaldato.DataCommon;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Structs;
using Zaldato.Language.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using static Zaldato.Dispatcher.Controls.ContactSelectorPopupViewModel;

namespace Zaldato.Dispatcher.Controls
{
    /// <summary>
    /// ContactSelectorPopup.xaml 的交互逻辑
    /// </summary>
    public partial class ContactSelectorPopup : Popup, INotifyPropertyChanged
    {
        public static readonly DependencyProperty OkCommandProperty = DependencyProperty.Register("OkCommand", typeof(ICommand), typeof(ContactSelectorPopup), new PropertyMetadata());

        /// <summary>
        /// A non-null group turns on grouping by MemberGroupDescription, and a null group removes
        /// it. The view is refreshed in both cases so the headers appear or disappear at once.
        /// </summary>
        public static readonly DependencyProperty GroupModelProperty = DependencyProperty.Register("GroupModel", typeof(GroupModel), typeof(ContactSelectorPopup), new PropertyMetadata(null, (s, e) =>
        {
            var popup = s as ContactSelectorPopup;
            popup.ShowListView.GroupDescriptions.Clear();
            if (e.NewValue != null)
            {
                popup.ShowListView.GroupDescriptions.Add(new MemberGroupDescription());
            }
            popup.ShowListView.Refresh();
        }));

        public static readonly DependencyProperty ContactsDataModeProperty =
            DependencyProperty.Register("ContactsDataMode", typeof(ContactsDataModeEnum), 
                typeof(ContactSelectorPopup), new PropertyMetadata(ContactsDataModeEnum.AVCall));

        public static readonly DependencyProperty IsNeedFileHelperProperty =
            DependencyProperty.Register("IsNeedFileHelper", typeof(bool), typeof(ContactSelectorPopup), new PropertyMetadata(false));

        private ICollectionView showListView;
        public ICollectionView ShowListView
        {
            get
            {
                return showListView;
            }
            set
            {
                showListView = value;
                OnPropertyChanged();
            }
        }

        private bool showNoResultsMessage;
        public bool ShowNoResultsMessage
        {
            get { return showNoResultsMessage; }
            set
            {
                if (showNoResultsMessage != value)
                {
                    showNoResultsMessage = value;
                    OnPropertyChanged();
                }
            }
        }

        public ObservableCollection<ExtraHeadModel> SearchResults { get; private set; } = new ObservableCollection<ExtraHeadModel>();

        public ObservableCollection<ExtraHeadModel> SelectedContacts { get; private set; } = new ObservableCollection<ExtraHeadModel>();

        /// <summary>
        /// The value is computed on each read, and Init raises a change for it whenever
        /// SelectedContacts changes.
        /// </summary>
        public string SelectedCountLabel
        {
            get
            {
                return string.Format(Zaldato.Language.Properties.Resources.SelectedCount, SelectedContacts.Count);
            }
        }

        /// <summary>
        /// This is set only by the bool constructor, after this() has already run. It enables the
        /// privacy-mode checks and the HeadModel subscriptions, separately from ContactsDataMode.
        /// </summary>
        bool isForwardMessage;
        
        public ICommand ReverseSelectedContactCommand { get; private set; }

        public ICommand SearchTextChangedCommand { get; private set; }

        public ICommand SetUnSelectedCommand { get; private set; }

        public ICommand ClearSearchTextCommand
        {
            get
            {
                // A new command instance is built on every read.
                return new VMCommand((obj) =>
                {
                    textBox.Text = "";
                });
            }
        }

        public ICommand OkCommand
        {
            get { return (ICommand)GetValue(OkCommandProperty); }
            set
            {
                SetValue(OkCommandProperty, value);
            }
        }

        public GroupModel GroupModel
        {
            get { return (GroupModel)GetValue(GroupModelProperty); }
            set { SetValue(GroupModelProperty, value); }
        }
        
        public ContactsDataModeEnum ContactsDataMode
        {
            get { return (ContactsDataModeEnum)GetValue(ContactsDataModeProperty); }
            set { SetValue(ContactsDataModeProperty, value); }
        }

        public bool IsNeedFileHelper
        {
            get { return (bool)GetValue(IsNeedFileHelperProperty); }
            set { SetValue(IsNeedFileHelperProperty, value); }
        }

        public ContactSelectorPopup()
        {
            // Commands are set before InitializeComponent because their setters raise no change
            // notification, so bindings created while the XAML loads must find them already
            // assigned.
            InitCommand();

            InitializeComponent();

            Init();

            // 用于触发LostFocus事件
            Focusable = true;
            Focus();
        }

        public ContactSelectorPopup(bool isForwardMessage) : this()
        {
            this.isForwardMessage = isForwardMessage;
        }

        void InitCommand()
        {
            ReverseSelectedContactCommand = new VMCommand(obj =>
            {
                var m = obj as ExtraHeadModel;

                if (m == null)
                {
                    return;
                }

                // In forward mode, a row can always be deselected, but a privacy-mode contact
                // cannot be selected. Trying to select one shows a toast and leaves the row
                // unchanged.
                if (isForwardMessage)
                {
                    if (m.IsSelected)
                    {
                        m.IsSelected = false;
                    }
                    else
                    {
                        if (m.Model.IsPrivacyMode)
                        {
                            ShowToast(Zaldato.Language.Properties.Resources.PrivacyModeShareTip);
                            return;
                        }
                        m.IsSelected = true;
                    }
                    return;
                }

                m.IsSelected = !m.IsSelected;
            });

            SearchTextChangedCommand = new VMCommand(obj =>
            {
                Search(textBox.Text);
            });

            // This only clears the flag; removal from SelectedContacts follows through
            // Model_PropertyChanged.
            SetUnSelectedCommand = new VMCommand(obj =>
            {
                var m = obj as ExtraHeadModel;

                if (m == null)
                {
                    return;
                }

                m.IsSelected = false;
            });            
        }

        void Init()
        {
            ShowListView = CollectionViewSource.GetDefaultView(SearchResults);

            // Sorting on a descending bool puts true first. Group members therefore come before
            // other contacts, and within each part favorites come before non-favorites.
            ShowListView.SortDescriptions.Add(new SortDescription("IsGroupMembers", ListSortDirection.Descending));
            ShowListView.SortDescriptions.Add(new SortDescription("Model.IsFavorite", ListSortDirection.Descending));

            SelectedContacts.CollectionChanged += (s, e) =>
            {
                //最近通話成員標頭没更新
                OnPropertyChanged("SelectedCountLabel");
            };

            toastTimer = new DispatcherTimer{
                Interval = TimeSpan.FromSeconds(2)
            };
            // The timer stops itself on the first tick, so the toast hides once about two seconds
            // after the last ShowToast call.
            toastTimer.Tick += (s, e) => {
                toastTimer.Stop();
                toastPanel.Visibility = Visibility.Hidden;
            };
        }
        
        DispatcherTimer toastTimer;
        void ShowToast(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            toastText.Content = text;
            toastPanel.Visibility = Visibility.Visible;

            // Stopping before starting restarts the countdown. A second toast shown one second
            // into the first then stays up for a full two seconds.
            toastTimer.Stop();
            toastTimer.Start();
        }

        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);

            Win32Helper.SetFocus(Child);
            textBox.Text = null;


            var manager = Manager.Instance;

            //显示可以允许操作过的联系人名单
            var datas = manager.Plug.StartAction(ActionTypes.RecentContact, new ActionParamer()) as List<HeadModel>;

            // The helper is inserted at index 0 of the recent list. If the recent-contacts call
            // gave null, a new list is created to hold the helper alone.
            if (IsNeedFileHelper)
            {
                //添加最近转发的助手，临时方案，助手固定ID是1000000000
                var helper = manager.Plug.StartAction(ActionTypes.GetHeadModelById, new ActionParamer { Str0 = FileHelperModel.FileHelperKeyId }) as FileHelperModel;
                if (helper != null)
                {
                    if (datas == null)
                        datas = new List<HeadModel>();
                    datas.Insert(0, helper);
                }
            }
            
            // The list is rebuilt at SystemIdle priority, after the dispatcher's pending
            // higher-priority work. Bindings therefore see the new rows a moment after the popup
            // opens.
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                //更新列表
                UpdateDatas(datas);
            }, System.Windows.Threading.DispatcherPriority.SystemIdle);
        }

        /// <summary>
        /// Handlers are detached, but SearchResults and SelectedContacts keep their items. A caller
        /// can still read the selection after closing, until the next open rebuilds both lists.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            
            //离开时清空列表，但保留选中的Models
            ClearSearchResultEventHandlers();

            if (toastTimer != null)
            {
                toastTimer.Stop();
            }
        }

        //拦截点击穿透
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            // Marking mouse events handled stops them from bubbling past the popup to elements
            // beneath it.
            base.OnMouseUp(e);
            e.Handled = true;
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            e.Handled = true;
        }
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            e.Handled = true;
        }
        
        //更新列表
        public void UpdateDatas(List<HeadModel> datas)
        {
            // A null list returns early, so the previous rows and selection stay as they were.
            if (datas == null)
            {
                return;
            }

            IEnumerable<HeadModel> filterDatas;
            switch (ContactsDataMode)
            {
                case ContactsDataModeEnum.AVCall:
                    // AVCall drops hidden contacts, group contacts and the signed-in user, matched
                    // by Uid against KeyID. ForwardMessage drops only hidden contacts and the
                    // user. Any other mode passes the list through unfiltered.
                    filterDatas = datas?.Where((contact) => !contact.HideInContactsList && !contact.IsGroup && ZALDATO.Instance.User.Uid != contact.KeyID);
                    break;

                case ContactsDataModeEnum.ForwardMessage:
                    filterDatas = datas?.Where((contact) => !contact.HideInContactsList && ZALDATO.Instance.User.Uid != contact.KeyID);
                    break;

                default:
                    //默认的过滤器
                    filterDatas = datas;
                    break;
            }

            var contacts = filterDatas;


            // Handlers are detached before the clear so the old rows no longer notify into this
            // popup once they are discarded.
            ClearSearchResultEventHandlers();
            SearchResults.Clear();
            SelectedContacts.Clear();

            foreach (var contact in contacts)
            {
                // IsSelected is set in the initializer before Model_PropertyChanged is attached.
                // Contacts already in the group call therefore appear checked and disabled but are
                // not added to SelectedContacts.
                var tempModel = new ExtraHeadModel
                {
                    Model = contact,
                    IsSelected = GroupModel != null && GroupModel.GroupCallMembers.Contains(contact),
                    Enable = GroupModel == null || !GroupModel.GroupCallMembers.Contains(contact),
                    IsForwardMessage = isForwardMessage,
                };
                tempModel.PropertyChanged += Model_PropertyChanged;

                //注意：群聊成员在通话和聊天中只能被动加入或退出
                //整组更新操作将无法更新，通过继续的逻辑可更新群聊成员
                if (isForwardMessage)
                {
                    SubscribeHeadModelPropertyChanged(tempModel);
                }
                SearchResults.Add(tempModel);
            }

            //群聊通话才有处理以下集合
            if (GroupModel != null)
            {
                foreach (var contact in GroupModel.GroupMembers)
                {
                    // Members are matched to existing rows with == on the HeadModel.
                    var tempModel = SearchResults.FirstOrDefault(n => n.Model == contact.User);

                    if (tempModel != null)
                    {
                        //已经存在的成员，调整到头部
                        tempModel.IsGroupMembers = true;
                        // Removing and reinserting makes the sorted view place the row again.
                        // Setting IsGroupMembers alone raises no notification, so the view would
                        // not move the row into the group-members section.
                        SearchResults.Remove(tempModel);
                        SearchResults.Insert(0, tempModel);
                    }
                    else
                    {
                        //不存在的成员，添加
                        if (!contact.MemberIsMe)
                        {
                            tempModel = new ExtraHeadModel
                            {
                                Model = contact.User,
                                IsSelected = GroupModel.GroupCallMembers.Contains(contact.User),
                                Enable = !GroupModel.GroupCallMembers.Contains(contact.User),
                                IsGroupMembers = true,
                                IsForwardMessage = isForwardMessage
                            };
                            tempModel.PropertyChanged += Model_PropertyChanged;
                            //注意：群聊成员在通话中只能被动加入或退出
                            //整组更新操作将无法更新，通过继续的逻辑可更新群聊成员
                            if (isForwardMessage)
                            {
                                SubscribeHeadModelPropertyChanged(tempModel);
                            }
                            SearchResults.Add(tempModel);
                        }
                    }
                }

                //无法处理Remove，已经存在的成员在群聊通话中显示会一直存在
            }

            // Calling without a key clears any filter left from an earlier search.
            Search();
        }
        
        //个人属性变化处理
        void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var m = sender as ExtraHeadModel;
            if (m == null)
            {
                return;
            }
            switch (e.PropertyName)
            {
                // Only IsSelected is handled: a selected row is added to SelectedContacts and a
                // deselected row is removed. Because IsSelected ignores unchanged values, a row is
                // not added twice through this path.
                case "IsSelected":
                    {
                        if (m.IsSelected)
                        {
                            SelectedContacts.Add(m);
                        }
                        else
                        {
                            SelectedContacts.Remove(m);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// This is called both on close and before each rebuild. Removing a handler that is not
        /// attached has no effect, so running it twice is harmless.
        /// </summary>
        void ClearSearchResultEventHandlers()
        {
            foreach (var m in SearchResults)
            {
                m.PropertyChanged -= Model_PropertyChanged;
                UnsubscribeHeadModelPropertyChanged(m);
            }
        }

        // 订阅 PrivacyMode 变化
        void SubscribeHeadModelPropertyChanged(ExtraHeadModel item)
        {
            if (item?.Model == null)
                return;
                
            item.Model.PropertyChanged += HeadModel_PropertyChanged;
        }
        
        // 取消订阅 PrivacyMode
        void UnsubscribeHeadModelPropertyChanged(ExtraHeadModel item)
        {
            if (item?.Model == null)
                return;
                
            // 取消事件订阅
            item.Model.PropertyChanged -= HeadModel_PropertyChanged;
        }
        
        void HeadModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(HeadModel.IsPrivacyMode))
                return;

            // Privacy changes may arrive off the UI thread, so the handler re-queues itself on the
            // dispatcher and does all of its work there.
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                // in different thread
                Application.Current.Dispatcher.InvokeAsync(() => HeadModel_PropertyChanged(sender, e));
                return;
            }

            // in main thread
            var headModel = sender as HeadModel;
            // Only a change to privacy mode on triggers any action. Turning it off leaves
            // selections alone.
            if (!(headModel?.IsPrivacyMode == true))
                return;

            // unselect current item
            var selectedItems = SearchResults.Where(n => n.Model == headModel && n.IsSelected).ToList();
            foreach (var item in selectedItems)
                item.IsSelected = false;
        }

        //搜索方法
        void Search(string key = null)
        {
            var showCount = 0;
            // DeferRefresh holds back refreshes until its Dispose. The early return still passes
            // through Dispose, so clearing the filter takes effect at once.
            using (ShowListView.DeferRefresh())
            {
                if (string.IsNullOrEmpty(key) || string.IsNullOrWhiteSpace(key))
                {
                    ShowListView.Filter = null;
                    ShowNoResultsMessage = false;
                    return;
                }

                // Matching is a case-insensitive substring test on AliasByRemark or Alias. For
                // example, the key "An" matches the alias "Dan" because "dan" contains "an".
                ShowListView.Filter = (o) =>
                {
                    var ob = o as ExtraHeadModel;
                    bool result = ob.Model.AliasByRemark.ToLower().Contains(key.ToLower()) ||
                                    ob.Model.Alias.ToLower().Contains(key.ToLower());
                    if (result)
                        showCount++;

                    return result;
                };
            }

            // The filter runs during the refresh triggered when DeferRefresh is disposed, so
            // showCount holds the match count here. With zero matches, the no-results message is
            // shown.
            ShowNoResultsMessage = (showCount == 0);
        }
        
        //属性变化通知
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName]string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.IsOpen = false;
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // The popup closes before OkCommand runs, and OkCommand receives the popup itself,
            // whose SelectedContacts is kept through the close. OkEvent then fires with the
            // clicked button as sender.
            this.IsOpen = false;
            OkCommand?.Execute(this);
            OkEvent?.Invoke(sender, EventArgs.Empty);
        }

        public event EventHandler OkEvent;
    }
}
