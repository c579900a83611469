/*
 * Maintains the tiles for a group call: confirmed participants live in InCallItems and ringing
 * placeholders live in VirtualItems, and CallItemsView joins them with the in-call tiles first.
 * UpdateCallItemsView brings InCallItems in line with BaseItems and removes any placeholder whose
 * member now appears there. AddVirtualViews adds placeholders, or re-arms existing ones, with a
 * 40-second deadline. A one-second UI timer removes every entry in either list whose RemoveEndTime
 * has passed, so unanswered invitations and delayed removals both end up there. Each list's edits
 * are guarded by its own lock object.
 */
using Zaldato.DataModel.Imps;
using Zaldato.DataModel.Models;
using Zaldato.Dispatcher.Windows;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Media;
using Zaldato.DataModel.Extension;
using System.Windows.Data;
using Zaldato.Dispatcher.Command;
using Zaldato.Dispatcher.Controls;
using Zaldato.Language.Properties;
using Zaldato.CommonHelper;
using Zaldato.Message.AV.ViewModels;

namespace Zaldato.Message.AV.Views
{
    /// <summary>
    /// The base is constructed with null, and the GroupModel and GroupCallController properties
    /// recast the base's Contact and CallController with "as", so they yield null when those
    /// objects are other types.
    /// </summary>
    public class GroupCallViewModel : ViewModel
    {
        // group call 会使用 [Call Model];
        public GroupModel GroupModel => this.Contact as GroupModel;

        // group call 会使用 [Call Controller];
        public GroupCallController GroupCallController => this.CallController as GroupCallController;

        /// <summary>
        /// This is how long a placeholder may ring before the timer removes it; AddVirtualViews
        /// stamps now plus this span on each placeholder.
        /// </summary>
        protected static TimeSpan AutoRejectInterval = TimeSpan.FromSeconds(40);

        /// <summary>
        /// This is how long a departed participant stays visible with IsShowEndCalling set before
        /// the timer removes it, when IsDelayRemoveItem is on.
        /// </summary>
        protected static TimeSpan EndCallingHoldInterval = TimeSpan.FromSeconds(0.5);

        /// <summary>
        /// This lock guards Remove, Insert and Add on InCallItems in the timer and in
        /// UpdateCallItemsView.
        /// </summary>
        private object _lockInCallListOpera = new object();

        /// <summary>
        /// This lock guards VirtualItems edits in the timer, AddVirtualViews and the placeholder
        /// cleanup at the end of UpdateCallItemsView.
        /// </summary>
        private object _lockVirtualListOpera = new object();

        public GroupCallViewModel() : base(null)
        {
            // The default view over VirtualItems is filtered, so CallItemsView shows only as many
            // placeholders as the in-call tiles leave room for under DisplayItemMaxCount.
            this.VirtualItemsView = CollectionViewSource.GetDefaultView(this.VirtualItems);
            // A placeholder passes only if its position is below the free slot count; with a limit
            // of 99 and 97 in-call items, 99 - 97 = 2, so only indexes 0 and 1 show, and at 99 or
            // more in-call items none show.
            VirtualItemsView.Filter = n =>
                {
                    var index = VirtualItems.ToList().IndexOf(n as InCallViewModel);
                    return DisplayItemMaxCount - this.InCallItems.Count > index;
                };
            VirtualItemsView.Refresh();
            // The in-call collection comes first and the filtered placeholder view second, so real
            // participants are always listed ahead of ringing ones.
            this.CallItemsView = new CompositeCollection
            {
                new CollectionContainer() { Collection = this.InCallItems },
                new CollectionContainer() { Collection = this.VirtualItemsView },
            };

            // The command expects the contact selector popup as its parameter and does nothing for
            // any other object.
            this.InviteJoinCallCommand = new VMCommand(obj =>
                {
                    var popup = obj as ContactSelectorPopup;
                    if (popup == null)
                    {
                        return;
                    }

                    if (popup.SelectedContacts.Count > 0)
                    {
                        foreach (var contact in popup.SelectedContacts)
                        {
                            // Each selected contact gets a ringing placeholder built from its
                            // model's key, icon and alias, so a tile shows before the member
                            // actually joins.
                            var virtualModel = new VirtualViewModel
                                {
                                    KeyID = contact.Model.KeyID,
                                    IconUrl = contact.Model.IconUrl,
                                    Alias = contact.Model.Alias,
                                    Tip = Resources.AVCall_Status_Ringing
                                };

                            for (int i = 0; i < 10; i++)
                            {
                                this.AddVirtualViews(this.CallController.IsVideoCall, virtualModel);
                            }
                        }

                        // The invitation is sent once for the whole selection, after the
                        // placeholders are queued, and only when at least one contact was chosen.
                        AVCenter.Instance.InviteMembers(popup.SelectedContacts.Select(n => n.Model).ToList());
                    }
                });

            // The command opens the add-members panel unless the call is already full.
            this.AddMembersCommand = new VMCommand(obj =>
                {
                    var element = obj as System.Windows.DependencyObject;

                    // For example, with the default limit of 99 and 99 in-call items, an OK-only
                    // dialog explains the member limit; it is parented to the window holding the
                    // element when one was passed.
                    if (this.InCallItems.Count >= this.DisplayItemMaxCount)
                    {
                        CommonConfirmDialog.CreateShowDialog(element == null ? null : System.Windows.Window.GetWindow(element), new CommonConfirmDialog.CommonConfirmDialogViewModel
                        {
                            ButtonType = DataModel.Enums.ButtonTypeEnum.Ok,
                            Content = Resources.GroupCallMembersLimit,
                            Title = Resources.GroupCall_InvitationFailed
                        });
                        return;
                    }

                    this.IsShowAddMembersPanel = true;
                });

            // The timer is configured and started through the UI helper, and its Tick handler
            // edits the bound collections.
            Utils.InvokeOnUI(() =>
                {
                    this.timer.Interval = TimeSpan.FromSeconds(1);
                    this.timer.Tick += (s, e) =>
                        {
                            // The list is copied before filtering so removing items inside the
                            // loop does not disturb the enumeration; only entries with a deadline
                            // in the past are picked.
                            var expiredInCallItems = this.InCallItems?.ToList().Where(n => n.RemoveEndTime != null && n.RemoveEndTime < DateTime.Now).ToList();
                            foreach (var expiredItem in expiredInCallItems)
                            {
                                // The Contains check skips an item that was already removed
                                // elsewhere between the snapshot and this point.
                                if (this.InCallItems.Contains(expiredItem))
                                {
                                    lock (this._lockInCallListOpera)
                                    {
                                        this.InCallItems.Remove(expiredItem);
                                    }
                                }
                            }

                            // The same expiry sweep runs over placeholders, which is where
                            // unanswered invitations vanish once their 40 seconds are up.
                            var expiredVirtualItems = this.VirtualItems?.ToList().Where(n => n.RemoveEndTime != null && n.RemoveEndTime < DateTime.Now).ToList();
                            foreach (var expiredVirtualItem in expiredVirtualItems)
                            {
                                if (this.VirtualItems.Contains(expiredVirtualItem))
                                {
                                    lock (this._lockVirtualListOpera)
                                    {
                                        this.VirtualItems.Remove(expiredVirtualItem);
                                    }
                                }
                            }
                        };

                    this.timer.Start();
                });

            // The view is synced once at construction, so any existing BaseItems appear
            // immediately; if BaseItems is null the in-call list is simply cleared.
            this.UpdateCallItemsView();

            // Only the caller who started the call seeds placeholders, and only when the group has
            // no call members yet.
            if (this.GroupCallController.IsInitiator)
            {
                // 根据group组初始化界面;
                if (this.GroupModel.GroupCallMembers == null || this.GroupModel.GroupCallMembers.Count == 0)
                {
                    // Every group member except the current user becomes a ringing placeholder
                    // keyed by the user's KeyID.
                    var views = this.GroupModel.GroupMembers.Where(n => n.MemberIsMe == false).Select(n => new VirtualViewModel
                        {
                            KeyID = n.User.KeyID,
                            Alias = n.User.Alias,
                            IconUrl = n.User.IconUrl,
                            Tip = Resources.AVCall_Status_Ringing
                        }).ToArray();
                    this.AddVirtualViews(false, views);
                }
            }
        }

        /// <summary>
        /// This limit caps how many tiles are shown in total; both the placeholder filter and
        /// AddMembersCommand compare against it.
        /// </summary>
        private int displayItemMaxCount = 99;

        public int DisplayItemMaxCount
        {
            get
            {
                return this.displayItemMaxCount;
            }

            set
            {
                // Setting the same value returns early and skips a needless refresh of the
                // filtered view.
                if (this.displayItemMaxCount == value)
                {
                    return;
                }

                this.displayItemMaxCount = value;
                // The refresh re-runs the placeholder filter, so raising or lowering the limit
                // immediately changes how many ringing tiles are visible.
                this.VirtualItemsView.Refresh();
            }
        }

        /// <summary>
        /// When true, a participant who left is marked and kept until the timer removes it rather
        /// than being dropped at once.
        /// </summary>
        public bool IsDelayRemoveItem { get; set; }

        public ICollectionView VirtualItemsView { get; }

        /// <summary>
        /// This is the authoritative participant list that UpdateCallItemsView mirrors into
        /// InCallItems, matched by KeyID; with no value it is null.
        /// </summary>
        protected virtual IEnumerable<IKeyId> BaseItems { get; }

        /// <summary>
        /// These are the tiles of participants actually in the call, each wrapping a BaseItems
        /// entry.
        /// </summary>
        protected ObservableCollection<InCallViewModel> InCallItems = new ObservableCollection<InCallViewModel>();

        /// <summary>
        /// These are the tiles of invited members who have not joined yet; each wraps a
        /// VirtualViewModel and carries a removal deadline.
        /// </summary>
        protected ObservableCollection<InCallViewModel> VirtualItems = new ObservableCollection<InCallViewModel>();

        public CompositeCollection CallItemsView { get; }

        public ICommand InviteJoinCallCommand { get; private set; }

        public ICommand AddMembersCommand { get; private set; }

        /// <summary>
        /// The in-call list is synced in three passes: drop tiles whose KeyID left BaseItems, add
        /// tiles for new KeyIDs, then remove placeholders for members who have now joined.
        /// </summary>
        protected void UpdateCallItemsView()
        {
            if (this.BaseItems == null)
            {
                this.InCallItems.Clear();
                return;
            }

            // The key lists are taken up front so set differences can be computed by KeyID.
            var baseIds = this.BaseItems.Select(n => n.KeyID).ToList();
            var inCallIds = this.InCallItems.Select(n => n.Model.KeyID).ToList();

            // 删除不存在的;
            foreach (var item in inCallIds.Except(baseIds).ToList())
            {
                // A missing match is skipped, so a tile removed concurrently does not cause an
                // error.
                var model = this.InCallItems.FirstOrDefault(n => n.Model.KeyID == item);
                if (model != null)
                {
                    if (this.IsDelayRemoveItem)
                    {
                        // The removal is deferred: the tile gets a deadline 0.5 s ahead and is
                        // flagged to show the call-ended state, and the timer removes it later.
                        Task.Run(() =>
                            {
                                model.RemoveEndTime = DateTime.Now + EndCallingHoldInterval;
                                model.IsShowEndCalling = true;
                            });
                    }
                    else
                    {
                        // Otherwise the tile is removed at once under the list lock, after
                        // re-checking that it is still present.
                        lock (this._lockInCallListOpera)
                        {
                            if (this.InCallItems.Contains(model))
                            {
                                this.InCallItems.Remove(model);
                            }
                        }
                    }
                }
            }

            // 设置已存在的;
            inCallIds = this.InCallItems.Select(n => n.Model.KeyID).ToList();
            // The keys are recomputed first, so this pass sees the removals just made.
            foreach (var item in baseIds.Except(inCallIds).ToList())
            {
                var baseModel = this.BaseItems.FirstOrDefault(n => n.KeyID == item);
                if (baseModel != null)
                {
                    lock (this._lockInCallListOpera)
                    {
                        // Streams 4 group;
                        var streams = this.InCallItems.Select(n => n.Model).Cast<IStreamId>().ToList();
                        // Models that carry a stream id are placed in stream order; the cast above
                        // expects every existing in-call model to implement IStreamId.
                        if (baseModel is IStreamId stream)
                        {
                            streams.Add(stream);
                            // Null stream ids sort first, then ascending; for example, existing
                            // ids null, 3, 7 plus a new 5 give null, 3, 5, 7, so the new tile is
                            // inserted at index 2.
                            streams.Sort((x, y) =>
                                {
                                    if (x.StreamId == y.StreamId)
                                    {
                                        return 0;
                                    }

                                    if (x.StreamId == null)
                                    {
                                        return -1;
                                    }

                                    if (y.StreamId == null)
                                    {
                                        return 1;
                                    }

                                    return x.StreamId > y.StreamId ? 1 : -1;
                                });
                            // The insert index comes from the sorted list, which relies on
                            // InCallItems already being in that same order.
                            this.InCallItems.Insert(streams.IndexOf(stream), new InCallViewModel() { Model = baseModel });
                            continue;
                        }

                        // 直接新增;
                        this.InCallItems.Add(new InCallViewModel() { Model = baseModel });
                    }
                }
            }

            // 清除virtual items中在call member items中的;
            foreach (var item in this.VirtualItems.ToList().Join(this.BaseItems, a => a.Model.KeyID, b => b.KeyID, (a, b) => a).ToList())
            {
                // A placeholder whose KeyID is now in BaseItems has been replaced by a real tile,
                // so it is removed.
                lock (this._lockVirtualListOpera)
                {
                    this.VirtualItems.Remove(item);
                }
            }
        }

        /// <summary>
        /// The timer is created when this view model is built and is ticked by the sweep set up in
        /// the constructor.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();

        /// <summary>
        /// This wraps one tile's model along with its optional removal deadline and end-of-call
        /// flag; the timer removes it once RemoveEndTime is in the past.
        /// </summary>
        public class InCallViewModel : INotifyPropertyChanged
        {
            private IKeyId model;

            public IKeyId Model
            {
                get => this.model;
                set
                {
                    this.model = value;
                    this.OnPropertyChanged();
                }
            }

            /// <summary>
            /// Null means the tile has no deadline and the timer never removes it.
            /// </summary>
            private DateTime? removeEndTime;

            public DateTime? RemoveEndTime
            {
                get => this.removeEndTime;
                set
                {
                    this.removeEndTime = value;
                    this.OnPropertyChanged();
                }
            }

            /// <summary>
            /// This is set together with a short deadline when a participant leaves under delayed
            /// removal.
            /// </summary>
            private bool isShowEndCalling;

            public bool IsShowEndCalling
            {
                get => this.isShowEndCalling;
                set
                {
                    this.isShowEndCalling = value;
                    this.OnPropertyChanged();
                }
            }

            #region INotifyPropertyChanged;

            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Change notifications are raised through the UI helper, because setters also run from
            /// worker tasks such as the deferred removal in UpdateCallItemsView.
            /// </summary>
            protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
            {
                Utils.InvokeOnUI(() =>
                    {
                        this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
                    });
            }

            #endregion
        }

        /// <summary>
        /// This is a placeholder participant that implements IKeyId, so it can be matched against
        /// BaseItems by KeyID and dropped once the real member arrives.
        /// </summary>
        public class VirtualViewModel : INotifyPropertyChanged, IKeyId
        {
            private string keyId;

            public string KeyID
            {
                get => this.keyId;
                set
                {
                    this.keyId = value;
                    this.OnPropertyChanged();
                }
            }

            private string iconUrl;

            public string IconUrl
            {
                get => this.iconUrl;
                set
                {
                    this.iconUrl = value;
                    this.OnPropertyChanged();
                }
            }

            private string alias;

            public string Alias
            {
                get => this.alias;
                set
                {
                    this.alias = value;
                    this.OnPropertyChanged();
                }
            }

            private string tip;

            public string Tip
            {
                get => this.tip;
                set
                {
                    this.tip = value;
                    this.OnPropertyChanged();
                }
            }

            private ImageSource currentFrame;

            public ImageSource CurrentFrame
            {
                get => this.currentFrame;
                set
                {
                    this.currentFrame = value;
                    this.OnPropertyChanged();
                }
            }

            #region INotifyPropertyChanged;

            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Notifications are raised through Utils.BeginInvokeOnUI, unlike the InvokeOnUI used
            /// by InCallViewModel.
            /// </summary>
            protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
            {
                Utils.BeginInvokeOnUI(() =>
                    {
                        this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
                    });
            }
            #endregion
        }
        
        /// <summary>
        /// 在40s内未接通就取消;
        /// </summary>
        public virtual void AddVirtualViews(bool needCreateFrame = false, params VirtualViewModel[] views)
        {
            // Placeholders are added from a background task so the caller returns at once; each
            // add is marshalled to the UI thread.
            Task.Run(() =>
                {
                    foreach (var view in views)
                    {
                        Utils.InvokeOnUI(() =>
                        {
                        lock (this._lockVirtualListOpera)
                        {
                            // The lookup and the add run together under the list lock, so a second
                            // request for the same KeyID finds the first placeholder instead of
                            // adding a duplicate.
                            var vm = this.VirtualItems.FirstOrDefault(n => n.Model.KeyID == view.KeyID);

                            // 延迟移除;
                            if (vm != null)
                            {
                                // An existing placeholder is not duplicated; its deadline is
                                // pushed back to a full 40 seconds from now.
                                vm.RemoveEndTime = DateTime.Now.Add(AutoRejectInterval);
                            }
                            else
                            {
                                // The collection is bound to the view, so the lookup and the add
                                // both run on the UI thread under the list lock, which keeps them
                                // together.
                                this.VirtualItems.Add(new InCallViewModel
                                    {
                                        Model = view,
                                        RemoveEndTime = DateTime.Now.Add(AutoRejectInterval)
                                    });
                            }
                        }
                        });

                        // The pause spaces out the adds, so five views appear over roughly one
                        // second rather than all at once.
                        Thread.Sleep(200);
                    }

                    // Once every view has been processed, a change notice for CallItemsView is
                    // raised so bindings re-read the combined list.
                    this.OnPropertyChanged(nameof(this.CallItemsView));
                });
        }
    }
}
