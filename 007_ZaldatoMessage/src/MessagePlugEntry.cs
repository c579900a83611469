/*
 * Routes the dispatcher's action and handle notifications to the messaging side and manages the
 * content panel that shows one current view at a time. OnAction and OnHandle are switches: each
 * notification type goes to a singleton handler (the chat list, blocked contacts, sticker picker
 * or the audio/video center). The constructor publishes the object as the static Instance, and
 * InitializeView builds a head view bound to the chat list plus an empty Grid as content.
 * SwitchCurrentView swaps the view in that Grid, either hiding or tearing down the old one. It
 * then raises OpenChat so the chat list learns what is selected. NeedCreateNewView and
 * GetConversationViewByKeyID read the same currentView field that SwitchCurrentView writes.
 */
using Zaldato.CommonLog;
using Zaldato.DataCommon;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Structs;
using Zaldato.Dispatcher.Base;
using Zaldato.Language.Properties;
using Zaldato.Message.AV;
using Zaldato.Message.AV.Enums;
using Zaldato.Message.ViewModels;
using Zaldato.Message.ViewModels.ChildViewModels;
using Zaldato.Message.ViewModels.OtherViewModels;
using Zaldato.Message.Views;
using Zaldato.Message.Views.OtherViews;
using Zaldato.ZalteLio.Modules;
using Zaldato.Message.Manager;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Zaldato.Message
{
    public class MessagePlugEntry : BasePlug
    {
        /// <summary>
        /// The view last passed to SwitchCurrentView, or null when nothing is shown; other
        /// conversation views may still sit collapsed in the Grid, but only this one is consulted
        /// by the lookup helpers.
        /// </summary>
        FrameworkElement currentView;
        /// <summary>
        /// Set by the constructor, so it is null until one instance exists and refers to the most
        /// recently constructed one afterwards; the static-style calls below go through it.
        /// </summary>
        public static MessagePlugEntry Instance { get; private set; }
        /// <summary>
        /// Cap on the Grid's children: when adding a view makes the count exceed 12, the child at
        /// index 0 is removed. For example, adding a 13th view drops the first one added, since Add
        /// appends at the end.
        /// </summary>
        int MAX_VIEWS_IN_PANEL = 12;

        public MessagePlugEntry() {
            Instance = this;
            Index = 0;
            EntryIcon = new EntryIcon();
            DisplayName = Language.Properties.Resources.zaldato;
        }

        /// <summary>
        /// Unlisted action types fall through the switch and are ignored; grouped cases share one
        /// handler and pass the same TaskResult through unchanged.
        /// </summary>
        public override void OnAction(ActionTypes actionType, TaskResult e) {
            switch (actionType) {
                case ActionTypes.GetChaters:
                    // Any nonzero Flag is treated as the network result, not only a specific
                    // value.
                    if (e.Flag == 0) {//本地
                        Message.ViewModels.ChatsListViewModel.Instance.HandleGetChatersLocal(e);
                    } else {//网络
                        Message.ViewModels.ChatsListViewModel.Instance.HandleGetChatersNet(e);
                    }
                    break;
                case ActionTypes.SignedOn:
                    Zaldato.CommonLog.LogHelper.Info("Message receive SignedOn");
                    Message.ViewModels.ChatsListViewModel.Instance.HandleSignedOn();
                    break;
                case ActionTypes.Disconnected:
                case ActionTypes.NetworkNotAvailable:
                    Message.ViewModels.ChatsListViewModel.Instance.HandleDisconnectedd();
                    break;
                case ActionTypes.ResetConnected://重新连接成功
                case ActionTypes.HandlerNetState:
                    Message.ViewModels.ChatsListViewModel.Instance.HandleResetConnected(e);
                    break;
                case ActionTypes.GetUserMessages:
                case ActionTypes.GetGroupMessages:
                case ActionTypes.NotifyMessage:
                // The core raises a message that came as MessageReceived, and history pages as
                // GetConversation and GetRecentMessages.
                case ActionTypes.MessageReceived:
                case ActionTypes.GetConversation:
                case ActionTypes.GetRecentMessages:
                    Message.ViewModels.ChatsListViewModel.Instance.HandleMessags(e);
                    break;
                case ActionTypes.MessageSent:
                // The core's names for my message while it goes and once sent, by its kind.
                case ActionTypes.ImData:
                case ActionTypes.MessageSending:
                case ActionTypes.MakeMySendedMessage:
                case ActionTypes.MESSAGE_INSERT_SENT:
                case ActionTypes.RefreshUI:
                case ActionTypes.SendMessageToBusiness:
                case ActionTypes.SendMessageSuccess:
                    Message.ViewModels.ChatsListViewModel.Instance.HandleMessageSend(e);
                    break;
                case ActionTypes.Buddy:
                    Message.ViewModels.ChatsListViewModel.Instance.HandleOnlineMessage(e);
                    break;
                case ActionTypes.NotifyMessageDelete:
                case ActionTypes.MessageDeleted:
                    Message.ViewModels.ChatsListViewModel.Instance.HandleNotifyMessageDelete(e);
                    break;
                case ActionTypes.BuddyRemove:
                case ActionTypes.NotifyBuddyRemove:
                case ActionTypes.BuddyDeleted:
                    Message.ViewModels.ChatsListViewModel.Instance.HandleBuddyRemove(e);
                    break;
                case ActionTypes.DeleteOldMessage:
                case ActionTypes.ChatDeleteFromHistory:
                    Message.ViewModels.ChatsListViewModel.Instance.HandleDeleteOldMessage(e);
                    break;
                case ActionTypes.MessageReplace:
                case ActionTypes.ActionType_SendMessage:
                    Message.ViewModels.ChatsListViewModel.Instance.HandleMessageReplace(e);
                    break;
                case ActionTypes.MarkAllUnreadChatersAsRead:
                    Message.ViewModels.ChatsListViewModel.Instance.HandleMarkAllUnreadChatersAsRead();
                    break;
                case ActionTypes.ReduceMessages:
                    // The "as" cast yields null when Data is not a HashSet<string>, and the
                    // handler then receives null.
                    Message.ViewModels.ChatsListViewModel.Instance.HandleReduceMessages(e.Data as HashSet<string>);
                    break;
                case ActionTypes.MarkMessagesAsRead:
                case ActionTypes.RemoteReadedMessages:
                    // Only the key and timestamp are forwarded here, not the whole result, for
                    // both local marking and remote read receipts.
                    Message.ViewModels.ChatsListViewModel.Instance.HandleMarkMessagesAsRead(e.AsyncKey, e.TimeStamp);
                    break;
                case ActionTypes.notifyAcceptsTypingState://typing小绿点状态
                case ActionTypes.DataTyping:
                    // Only e.Data is passed on for both typing notifications.
                    Message.ViewModels.ChatsListViewModel.Instance.HandleTypingState(e.Data);
                    break;
                case ActionTypes.MarkDeliveredMessages:
                case ActionTypes.MessageDelivered:
                    Message.ViewModels.ChatsListViewModel.Instance.HandleMarkDeliveredMessages(e.AsyncKey, e.TimeStamp);
                    break;
                case ActionTypes.GotoMessage:
                    Message.ViewModels.ChatsListViewModel.Instance.HandleGotoMessage(e);
                    break;
                case ActionTypes.MessageSeen:
                    Message.ViewModels.ChatsListViewModel.Instance.HandleMessageSeen(e);
                    break;
                case ActionTypes.GroupMessageSeen:
                    Message.ViewModels.ChatsListViewModel.Instance.HandleGroupMessageSeen(e);
                    break;
                case ActionTypes.NewChatOpened:
                case ActionTypes.ChatClosed:
                case ActionTypes.InteractingChat:
                case ActionTypes.GroupChatInteracting:
                    Message.ViewModels.ChatsListViewModel.Instance.HandleChatOpenedOrClosed(e);
                    break;
                case ActionTypes.ObjectsDeleted://删除user,group,chater的处理
                    Message.ViewModels.ChatsListViewModel.Instance.HandleObjectsDeleted(e);
                    break;
                case ActionTypes.GetBlockedBuddies:
                    BlockedContactsViewModel.Instance.HandleGetGetBlockedContacts(e);
                    break;
                case ActionTypes.SyncStories:
                    ChatsListViewModel.Instance.HandleSyncStories(e);
                    break;
                case ActionTypes.DeleteStory:
                    // Null is passed when Model is not a Story, as with the "as" casts elsewhere.
                    ChatsListViewModel.Instance.HandleDeleteStory(e.Model as Story);
                    break;
                case ActionTypes.ViewStory:
                    ChatsListViewModel.Instance.HandleViewStory(e);
                    break;
                case ActionTypes.ReceiveStoryMessage:
                    Message.ViewModels.ChatsListViewModel.Instance.HandleReceiveStoryMessage(e);
                    break;
                case ActionTypes.DeleteChatHistory:
                    Message.ViewModels.ChatsListViewModel.Instance.HandleDeleteChatHistory(e);
                    break;

                case ActionTypes.DeletePendingMessages:
                case ActionTypes.ClearHistory:
                    ChatsListViewModel.Instance.HandleClearHistory();//强制刷新(部分消息没从本地删除干净.
                    break;
                case ActionTypes.Callkit:
                    // The three call-signal cases differ only in the source tag given to the AV
                    // center, which tells it whether the payload came from dispatch, a channel, or
                    // a channel push.
                    AVCenter.Instance.HandleMessage(e.JObjectData, ZALDATOStreamsInfoSource.ZALDATOStreamsInfoSource_Dispatch);
                    break;
                case ActionTypes.ChannelCallkit:
                    AVCenter.Instance.HandleMessage(e.JObjectData, ZALDATOStreamsInfoSource.ZALDATOStreamsInfoSource_Channel);
                    break;

                case ActionTypes.BgmsourceNotify:
                    AVCenter.Instance.HandleMessage(e.JObjectData, ZALDATOStreamsInfoSource.ZALDATOStreamsInfoSource_Channel_Push);
                    break;
                case ActionTypes.AnybodyThere:
                    AVCenter.Instance.AnybodyThere();
                    break;
                case ActionTypes.notifyBlock:
                case ActionTypes.BlockContact:
                    // The update runs only while BlockedContactsView is the current view:
                    // NeedCreateNewView returns true when it is not (including when no view is
                    // shown), and the block event is then skipped.
                    if (Instance.NeedCreateNewView(typeof(BlockedContactsView))) {
                        break;
                    }
                    BlockedContactsViewModel.Instance.UpdateBlockedUser(e.Model as UserModel);
                    break;
                case ActionTypes.SearchEmojis:
                    StickersPickerViewModel.Instance.HandlerSearchEmojis(e);
                    break;
            }
        }

        /// <summary>
        /// Handle types not listed are ignored; para fields are read by position (Str0, Int0,
        /// BoolValue0…), so each caller must fill the fields that its case reads.
        /// </summary>
        public override void OnHandle(HandleTypes handleType, HandleParamer para) {
            switch (handleType) {
                case HandleTypes.Activated: {
                        ChatsListViewModel.Instance.HandleMainWindowActivated(true);
                        // HandleIDS is started on every activation, while the file report runs
                        // only when IsActived is true.
                        Instance.StartAction(ActionTypes.HandleIDS);

                        if (IsActived) {
                            ChatsListViewModel.Instance.ReportFileHelper();
                        }
                        break;
                    }
                case HandleTypes.Deactivated: {
                        Message.ViewModels.ChatsListViewModel.Instance.HandleMainWindowActivated(false);
                        break;
                    }
                case HandleTypes.OpenChatById:
                    //群ID|（要么传ChaterId,要么传GroupId
                    Message.ViewModels.ChatsListViewModel.Instance.HandleOpenChatById(para.Str0, para.BoolValue0);
                    break;
                case HandleTypes.OpenChat:
                    // SwitchCurrentView tells which chat's conversation is shown (Model, its target), or none.
                    Message.ViewModels.ChatsListViewModel.Instance.HandleOpenChat(para.Model as HeadModel);
                    break;
                case HandleTypes.MarkStoryAsViewed:
                    Message.ViewModels.ChatsListViewModel.Instance.HandleMarkStoryAsViewed(para);
                    break;
                case HandleTypes.SendStoryReply:
                    Message.ViewModels.ChatsListViewModel.Instance.HandleSendStoryReply(para);
                    break;
                case HandleTypes.OpenStory:
                    Message.ViewModels.ChatsListViewModel.Instance.HandleOpenStory(para.Str0);
                    break;
                case HandleTypes.NavigateTo:
                    // Int0 is turned into text and parsed, so Int0 = 3 becomes "3" and then
                    // (ContentType)3; a numeric string parses even when no enum member has that
                    // value, and navigation is skipped only when parsing fails.
                    if (Enum.TryParse(para.Int0.ToString(), out ContentType contentType)) {
                        ContentNavigator.Instance.NavigateToContent<string>(contentType, para.Str0);
                    }
                    break;
                case HandleTypes.UpdateNewDayActivity:
                    Message.ViewModels.ChatsListViewModel.Instance.UpdateNewDayActivity();
                    break;
                case HandleTypes.NavigateToNextConversation:
                    Message.ViewModels.ChatsListViewModel.Instance.NavigateToNextConversation(para.BoolValue0, para.BoolValue1);
                    break;
                case HandleTypes.StartAudioCall:
                    // Int0 is cast straight to CallFromEnum without a range check, as in the video
                    // and group-call cases.
                    AVCenter.Instance.StartAudioCall(para.Str0, (AvCallModuleBase.CallFromEnum)para.Int0);
                    break;
                case HandleTypes.StartVideoCall:
                    AVCenter.Instance.StartVideoCall(para.Str0, (AvCallModuleBase.CallFromEnum)para.Int0);
                    break;
                case HandleTypes.JoinGroupCall:
                    // Group calls are always joined with the three boolean options false; only the
                    // id and call source vary.
                    AVCenter.Instance.JoinGroupCall(para.Str0, false, (AvCallModuleBase.CallFromEnum)para.Int0,false,false);
                    break;
                case HandleTypes.ExitAllForClose:
                    // A live call is ended with a reason first, then the thread blocks for 300 ms
                    // before the close action is started.
                    if (ApplicationProperties.Instance.AVIsInCall) {
                        AVCenter.Instance.EndCallWithReason("app_closing");
                        Thread.Sleep(300);
                    }
                    Instance.StartAction(ActionTypes.ExitAllForClose);
                    break;
                case HandleTypes.BreakOuAllForClose:
                    // Same call shutdown as above, but no further action is started afterwards.
                    if (ApplicationProperties.Instance.AVIsInCall) {
                        AVCenter.Instance.EndCallWithReason("app_closing");
                        Thread.Sleep(300);
                    }
                    break;
                case HandleTypes.DeleteStory:
                    // Here the story comes from para.Target, whereas the action path reads
                    // e.Model.
                    ChatsListViewModel.Instance.HandleDeleteStory(para.Target as Story);
                    break;
            }
        }
        /// <summary>
        /// The head view shares the chat list singleton as DataContext; ContentView must be a Grid,
        /// since SwitchCurrentView does nothing to the panel otherwise.
        /// </summary>
        protected override void InitializeView() {
            HeadView = new HeadView() { DataContext = Message.ViewModels.ChatsListViewModel.Instance };
            ContentView = new Grid();
        }

        public override bool ContentHasChild {
            get { return base.ContentHasChild; }
            set { base.ContentHasChild = value; }
        }

        public override void Dispose() {
        }

        /// <summary>
        /// Compares exact runtime types, so a subclass of targetType counts as different; with no
        /// current view it always returns true.
        /// </summary>
        internal bool NeedCreateNewView(Type targetType) {
            if (currentView != null && currentView.GetType() == targetType) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only the current view is checked; a collapsed conversation still in the Grid is not
        /// found, and null is returned for it or for a different key.
        /// </summary>
        internal ConversationView GetConversationViewByKeyID(string keyid) {
            if (currentView is ConversationView) {
                var vm = currentView.DataContext as ConversationViewModel;
                if (vm != null && vm.KeyId == keyid) {
                    return currentView as ConversationView;
                }
            }
            return null;
        }

        public void SwitchCurrentView(FrameworkElement view, bool replace = true) {
            // Cleared at the start and set back to true only when no view remains or the new view
            // is a conversation; an early return leaves it false.
            ApplicationProperties.Instance.TabThroughChats = false;
            var grid = ContentView as Grid;
            if (grid != null) {
                if (currentView != null) {
                    // With replace false and a view of the same type already shown, nothing
                    // changes, not even currentView.
                    if (!replace && (currentView.GetType() == view.GetType())) {
                        return;//相同类型的view不能替换
                    }
                    // Conversation and story views are kept for reuse: with a new view they are
                    // closed and collapsed but left in the Grid; only when closing to no view is
                    // the chat removed from the list and the view taken out of the Grid.
                    if (currentView is ConversationView || currentView is StoriesView) {
                        if (view == null) {
                            var oldConversation = currentView.DataContext as ConversationViewModel;
                            if (oldConversation != null) {
                                ChatsListViewModel.Instance.CommonRemoveChat(oldConversation);
                            }
                            grid.Children.Remove(currentView);
                        }
                        else {
                            var oldConversation = currentView.DataContext as ConversationViewModel;
                            if (oldConversation != null) {
                                oldConversation.CloseChat();
                            }
                            currentView.Visibility = Visibility.Collapsed;
                        }
                    }
                    else {
                        // Any other view is torn down: dropped from ViewsFactory by its type name,
                        // removed from the Grid, its view model disposed, and its DataContext and
                        // bindings cleared so it holds no live bindings.
                        if (grid.Children.Contains(currentView)) {
                            string viewType = currentView.GetType().Name;
                            ViewsFactory.Instance.Remove(viewType, out FrameworkElement removedView);
                            grid.Children.Remove(currentView);

                            var oldViewModel = currentView.DataContext as BaseViewModel;
                            if (oldViewModel != null) {
                                oldViewModel.Dispose();
                            }
                            currentView.DataContext = null;
                            BindingOperations.ClearAllBindings(currentView);
                        }
                    }
                }
                // A view already in the Grid (such as a collapsed conversation) is only made
                // visible again; only a new one is added, and the cap is applied then.
                if (view != null) {
                    view.Visibility = Visibility.Visible;
                    if (!grid.Children.Contains(view)) {
                        grid.Children.Add(view);
                        if (grid.Children.Count > MAX_VIEWS_IN_PANEL) {
                            grid.Children.RemoveAt(0);
                        }
                    }
                }
            }
            // Assigned even when ContentView is not a Grid, so the helpers still see the requested
            // view.
            currentView = view;
            ContentHasChild = view != null;
            //所有对话窗口关闭
            if (currentView == null) {
                ApplicationProperties.Instance.TabThroughChats = true;
            }
            //告诉chaterlist，选择中的chatTarget是哪个，然后模拟mvvm消息通知UI
            if (currentView != null) {
                // For a conversation, OpenChat is raised with its chat target as Model, and the
                // method returns before the generic notifications below.
                var vm = currentView.DataContext as ConversationViewModel;
                if (vm != null) {
                    ApplicationProperties.Instance.TabThroughChats = true;
                    Instance.StartHandle(HandleTypes.OpenChat, new HandleParamer() {
                        Model = vm.Chater.ChatTarget
                    });
                    return;
                }
            }
            // A group-creation view gets OpenChat with BoolValue0 true and no Model.
            if (currentView is CreateGroupView) {
                Instance.StartHandle(HandleTypes.OpenChat, new HandleParamer() {
                    BoolValue0 = true
                });
                return;
            }
            // Any other view, or none, raises OpenChat with no parameter.
            Instance.StartHandle(HandleTypes.OpenChat);//所有对话窗口关闭
        }
    }
}
