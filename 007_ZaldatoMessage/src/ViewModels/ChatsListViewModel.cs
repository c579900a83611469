using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Zaldato.CommonHelper;
using Zaldato.CommonHelper.Collections;
using Zaldato.DataCommon;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Structs;
using Zaldato.Dispatcher.Base;
using Zaldato.Message.Manager;
using Zaldato.Message.ViewModels.ChildViewModels;
using Zaldato.ZalteLio;
using Zaldato.ZalteLio.Modules;

namespace Zaldato.Message.ViewModels
{
    /// <summary>
    /// The chat list (the plug's head view) and the conversations opened from it. The core's
    /// results reach it through MessagePlugEntry; the chats are the core's pooled ChaterModels,
    /// so a chat hidden or pinned anywhere leaves or moves in the list by itself.
    /// </summary>
    public class ChatsListViewModel : BaseViewModel
    {
        private static readonly Lazy<ChatsListViewModel> lazy = new Lazy<ChatsListViewModel>(() => new ChatsListViewModel());
        private static readonly object sync = new object();
        private readonly ChatOrder order = new ChatOrder();
        private readonly SortedObservableCollection<ChaterModel> chats;
        private readonly ObservableCollection<Story> stories = new ObservableCollection<Story>();
        /// <summary>
        /// Every chat whose conversation was opened or got a receipt, by chat id.
        /// </summary>
        private readonly Dictionary<string, ConversationViewModel> conversations = new Dictionary<string, ConversationViewModel>();
        private readonly HashSet<ChaterModel> followed = new HashSet<ChaterModel>();
        private ChaterModel selectedChat;
        private ConversationViewModel currentConversation;
        private bool isConnected;
        private bool isMainWindowActive = true;

        public static ChatsListViewModel Instance { get { return lazy.Value; } }

        private ChatsListViewModel()
        {
            chats = new SortedObservableCollection<ChaterModel>(order);
        }

        /// <summary>
        /// Pinned chats first, then the newest last message first.
        /// </summary>
        public SortedObservableCollection<ChaterModel> Chats
        {
            get { return chats; }
        }

        /// <summary>
        /// The stories of the contacts and my own, newest first.
        /// </summary>
        public ObservableCollection<Story> Stories
        {
            get { return stories; }
        }

        /// <summary>
        /// Selecting a chat opens its conversation.
        /// </summary>
        public ChaterModel SelectedChat
        {
            get { return selectedChat; }
            set
            {
                selectedChat = value;
                OnPropertyChanged(p => SelectedChat);
                if (value != null)
                {
                    OpenChat(value);
                }
            }
        }

        /// <summary>
        /// The conversation shown in the content view.
        /// </summary>
        public ConversationViewModel CurrentConversation
        {
            get { return currentConversation; }
            private set
            {
                currentConversation = value;
                OnPropertyChanged(p => CurrentConversation);
            }
        }

        public bool IsConnected
        {
            get { return isConnected; }
            private set
            {
                isConnected = value;
                OnPropertyChanged(p => IsConnected);
            }
        }

        #region sign-on and connection
        /// <summary>
        /// The chat list comes from the store at once, then the server's changes (which also bring
        /// what came while away); the stories follow.
        /// </summary>
        public void HandleSignedOn()
        {
            // A failed sign-up is raised as SignedOn too; it leaves no user online.
            if (ZALDATO.Instance.User?.State != (int)UserState.Online)
            {
                return;
            }
            IsConnected = true;
            StartAction(ActionTypes.GetChaters, new ActionParamer());
            StartAction(ActionTypes.GetChaters, new ActionParamer { BoolValue0 = true });
            StartAction(ActionTypes.SyncStories, new ActionParamer());
        }

        public void HandleDisconnectedd()
        {
            IsConnected = false;
        }

        /// <summary>
        /// Back online: what was sent while away goes again and the list takes the server's changes.
        /// </summary>
        public void HandleResetConnected(TaskResult e)
        {
            IsConnected = true;
            var data = e.Data as ConnectData;
            if (data == null || data.IsSignOff || ZALDATO.Instance.User?.State != (int)UserState.Online)
            {
                return;
            }
            StartAction(ActionTypes.ResendUnackedMessages, new ActionParamer());
            StartAction(ActionTypes.GetChaters, new ActionParamer { BoolValue0 = true });
        }

        /// <summary>
        /// The conversation is open and the window active: what comes in it is read.
        /// </summary>
        internal bool IsReading(ConversationViewModel conversation)
        {
            return conversation.IsOpen && isMainWindowActive;
        }

        public void HandleMainWindowActivated(bool active)
        {
            isMainWindowActive = active;
            if (active && CurrentConversation?.IsOpen == true)
            {
                CurrentConversation?.MarkRead();
            }
        }
        #endregion

        #region chat list
        public void HandleGetChatersLocal(TaskResult e)
        {
            AddChats(e.Data as List<ChaterModel>);
        }

        public void HandleGetChatersNet(TaskResult e)
        {
            AddChats(e.Data as List<ChaterModel>);
        }

        private void AddChats(List<ChaterModel> list)
        {
            if (list == null)
            {
                return;
            }
            Utils.InvokeOnUI(() =>
            {
                lock (sync)
                {
                    list.ForEach(Place);
                }
            });
        }

        /// <summary>
        /// Puts a shown chat at its sorted place (adding it when new); a hidden one leaves.
        /// </summary>
        private void Place(ChaterModel chat)
        {
            if (followed.Add(chat))
            {
                chat.PropertyChanged += Chat_PropertyChanged;
            }
            int index = chats.IndexOf(chat);
            if (!chat.ShowInChatsList)
            {
                if (index >= 0)
                {
                    chats.RemoveAt(index);
                }
                return;
            }
            if (index < 0)
            {
                chats.Add(chat);
                return;
            }
            // Moved rather than re-added, so a selected chat stays selected.
            int target = chats.Count(v => v != chat && order.Compare(v, chat) <= 0);
            if (target != index)
            {
                chats.Move(index, target);
            }
        }

        private void Chat_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ChaterModel.ShowInChatsList) || e.PropertyName == nameof(ChaterModel.IsTopMost)
                || e.PropertyName == nameof(ChaterModel.LastMessageTime))
            {
                Utils.InvokeOnUI(() =>
                {
                    lock (sync)
                    {
                        if (followed.Contains((ChaterModel)sender))
                        {
                            Place((ChaterModel)sender);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// The core's one chat model of the id; with show, shown in the list and stored.
        /// </summary>
        private static ChaterModel GetChater(string buid, bool show = true)
        {
            return StartAction(ActionTypes.GetChaterById, new ActionParamer { Str0 = buid, BoolValue0 = show }) as ChaterModel;
        }

        private static void Save(ChaterModel chat)
        {
            StartAction(ActionTypes.DBUpdateByModel, new ActionParamer { Target = chat });
        }

        public void HandleOpenChatById(string id, bool addToList)
        {
            if (string.IsNullOrEmpty(id))
            {
                return;
            }
            var chat = GetChater(id, addToList);
            if (chat != null)
            {
                Utils.InvokeOnUI(() =>
                {
                    lock (sync)
                    {
                        Place(chat);
                    }
                });
                SelectedChat = chat;
            }
        }

        /// <summary>
        /// The content view shows the conversation with the target, or none (target null): the
        /// list's selection follows without opening anything.
        /// </summary>
        public void HandleOpenChat(HeadModel target)
        {
            selectedChat = target == null ? null : chats.ToList().FirstOrDefault(v => v.KeyID == target.KeyID);
            OnPropertyChanged(p => SelectedChat);
        }

        /// <summary>
        /// Opens the chat's conversation (the stories entry, the stories); the one open before is
        /// closed.
        /// </summary>
        private void OpenChat(ChaterModel chat)
        {
            if (chat.KeyID == StoryModel.StoryKeyId)
            {
                HandleOpenStory(null);
                return;
            }
            var conversation = ConversationOf(chat.KeyID, true);
            if (conversation == CurrentConversation && conversation.IsOpen)
            {
                return;
            }
            var old = CurrentConversation;
            CurrentConversation = conversation;
            old?.CloseChat();
            conversation.Open();
            OnUI(() => ContentNavigator.Instance.ShowConversation(conversation));
        }

        /// <summary>
        /// The conversation of the chat; made (without loading anything) when asked to.
        /// </summary>
        internal ConversationViewModel ConversationOf(string keyId, bool create = false)
        {
            if (string.IsNullOrEmpty(keyId))
            {
                return null;
            }
            lock (sync)
            {
                if (!conversations.TryGetValue(keyId, out ConversationViewModel conversation) && create)
                {
                    var chat = GetChater(keyId, false);
                    if (chat == null)
                    {
                        return null;
                    }
                    conversation = new ConversationViewModel(chat);
                    conversations[keyId] = conversation;
                }
                return conversation;
            }
        }

        /// <summary>
        /// The conversation leaves the content view for good: closed, and made afresh next time.
        /// </summary>
        public void CommonRemoveChat(ConversationViewModel conversation)
        {
            conversation.CloseChat();
            lock (sync)
            {
                conversations.Remove(conversation.KeyId);
            }
            if (CurrentConversation == conversation)
            {
                CurrentConversation = null;
                selectedChat = null;
                OnPropertyChanged(p => SelectedChat);
            }
        }

        /// <summary>
        /// Takes a chat out of the list; its conversation, when shown, goes with it.
        /// </summary>
        private void RemoveChat(string keyId)
        {
            var chat = GetChater(keyId, false);
            if (chat != null)
            {
                StartAction(ActionTypes.DeleteChat, new ActionParamer { Target = chat });
            }
            var conversation = ConversationOf(keyId);
            if (conversation != null && conversation == CurrentConversation && Utils.UIContext != null)
            {
                Utils.InvokeOnUI(() => MessagePlugEntry.Instance.SwitchCurrentView(null));
            }
            else if (conversation != null)
            {
                CommonRemoveChat(conversation);
            }
        }

        /// <summary>
        /// A user, group or chat deleted: its chat leaves the list.
        /// </summary>
        public void HandleObjectsDeleted(TaskResult e)
        {
            RemoveChat(e.AsyncKey);
        }

        /// <summary>
        /// A group I'm no longer in leaves the list; a former buddy's chat stays.
        /// </summary>
        public void HandleBuddyRemove(TaskResult e)
        {
            if (e.Data is GroupModel group)
            {
                RemoveChat(group.KeyID);
            }
        }

        /// <summary>
        /// A contact's new details: its chat shows the contact's current model.
        /// </summary>
        public void HandleOnlineMessage(TaskResult e)
        {
            var contact = e.Data as HeadModel;
            var chat = contact == null ? null : chats.ToList().FirstOrDefault(v => v.KeyID == contact.KeyID);
            if (chat != null && chat.ChatTarget != contact)
            {
                chat.UpdateChatTarget(contact);
            }
        }

        /// <summary>
        /// Opens the next chat in the list after the current one (or the one before it), going
        /// round at the end; with onlyUnread, the next one with unread messages.
        /// </summary>
        public void NavigateToNextConversation(bool next, bool onlyUnread)
        {
            ChaterModel target;
            lock (sync)
            {
                var list = chats.ToList();
                if (!next)
                {
                    list.Reverse();
                }
                int start = list.FindIndex(v => v.KeyID == CurrentConversation?.KeyId);
                target = list.Skip(start + 1).Concat(list.Take(start + 1))
                    .FirstOrDefault(v => v.KeyID != CurrentConversation?.KeyId && (!onlyUnread || v.UnreadMessagesCount > 0));
            }
            if (target != null)
            {
                SelectedChat = target;
            }
        }

        /// <summary>
        /// A new day: the list's day-relative times are shown again.
        /// </summary>
        public void UpdateNewDayActivity()
        {
            foreach (var chat in chats.ToList())
            {
                chat.OnPropertyChanged(nameof(ChaterModel.LastMessageTime));
            }
        }

        /// <summary>
        /// Reports that the file helper shows in the chat list.
        /// </summary>
        public void ReportFileHelper()
        {
            if (chats.ToList().Any(v => v.KeyID == FileHelperModel.FileHelperKeyId))
            {
                ZalteLioManager.Instance.ReadyReport(new FileHelperModule());
            }
        }
        #endregion

        #region messages
        /// <summary>
        /// A message that came (a single one), or a page of a conversation's history.
        /// </summary>
        public void HandleMessags(TaskResult e)
        {
            if (e.Data is MessageModel message)
            {
                Receive(message);
            }
            else if (e.Data is List<MessageModel> page)
            {
                ConversationOf(e.AsyncKey)?.HandleHistory(page, e.BoolValue0);
            }
        }

        /// <summary>
        /// The chat takes the message as its last one; another's message counts as unread unless
        /// its conversation is being read.
        /// </summary>
        private void Receive(MessageModel message)
        {
            var chat = GetChater(message.ConvBuid);
            if (chat == null)
            {
                return;
            }
            if (chat.LastMsg == null || chat.LastMsg.SentTimestamp <= message.SentTimestamp)
            {
                chat.LastMsg = message;
            }
            var conversation = ConversationOf(chat.KeyID);
            conversation?.AddMessage(message);
            if (!message.IsMyMessage)
            {
                if (conversation != null && IsReading(conversation))
                {
                    conversation.MarkRead();
                }
                else
                {
                    message.IsUnread = true;
                    chat.UnreadMessagesCount++;
                }
            }
            Save(chat);
            AddChats(new List<ChaterModel> { chat });
        }

        /// <summary>
        /// My message, while it goes and once the server has it (TimeStamp, its server time).
        /// </summary>
        public void HandleMessageSend(TaskResult e)
        {
            var message = e.Data as MessageModel;
            var chat = message == null ? null : GetChater(message.ConvBuid);
            if (chat == null)
            {
                return;
            }
            if (chat.LastMsg == null || chat.LastMsg.KeyID == message.KeyID || chat.LastMsg.SentTimestamp <= message.SentTimestamp)
            {
                chat.LastMsg = message;
            }
            ConversationOf(chat.KeyID)?.AddMessage(message);
            if (e.TimeStamp > 0)
            {
                Save(chat);
            }
            AddChats(new List<ChaterModel> { chat });
        }

        /// <summary>
        /// A message that goes again as a new one: the old copy leaves its conversation.
        /// </summary>
        public void HandleMessageReplace(TaskResult e)
        {
            if (e.Data is MessageModel message)
            {
                ConversationOf(message.ConvBuid)?.RemoveMessage(message.KeyID);
            }
        }

        /// <summary>
        /// Messages deleted for everyone stay, shown as deleted.
        /// </summary>
        public void HandleNotifyMessageDelete(TaskResult e)
        {
            var messages = e.Data as List<MessageModel> ?? (e.Data is MessageModel one ? new List<MessageModel> { one } : new List<MessageModel>());
            foreach (var message in messages)
            {
                ConversationOf(message.ConvBuid)?.MarkDeleted(message);
            }
        }

        /// <summary>
        /// A message taken out of the history.
        /// </summary>
        public void HandleDeleteOldMessage(TaskResult e)
        {
            if (e.Data is MessageModel message)
            {
                ConversationOf(message.ConvBuid)?.RemoveMessage(message.KeyID);
            }
        }

        /// <summary>
        /// One message of mine deleted (Model), or the whole chat's history cleared.
        /// </summary>
        public void HandleDeleteChatHistory(TaskResult e)
        {
            var conversation = ConversationOf(e.AsyncKey);
            if (e.Model is MessageModel message)
            {
                conversation?.RemoveMessage(message.KeyID);
            }
            else
            {
                conversation?.Clear();
            }
        }

        /// <summary>
        /// All history cleared: every conversation and every chat's last message go.
        /// </summary>
        public void HandleClearHistory()
        {
            List<ConversationViewModel> all;
            lock (sync)
            {
                all = conversations.Values.ToList();
            }
            all.ForEach(v => v.Clear());
            foreach (var chat in chats.ToList())
            {
                chat.LastMsg = null;
                chat.LastMessageContent = string.Empty;
                chat.LastMessageShowIconType = string.Empty;
                chat.UnreadMessagesCount = 0;
                Save(chat);
            }
        }

        /// <summary>
        /// The loaded messages of these chats are let go (they load again when opened); the
        /// conversation being read keeps its own.
        /// </summary>
        public void HandleReduceMessages(HashSet<string> keyIds)
        {
            if (keyIds == null)
            {
                return;
            }
            foreach (var keyId in keyIds)
            {
                var conversation = ConversationOf(keyId);
                if (conversation != null && conversation != CurrentConversation)
                {
                    conversation.Clear();
                }
            }
        }

        /// <summary>
        /// A jump to a message: its conversation shows the messages from it on.
        /// </summary>
        public void HandleGotoMessage(TaskResult e)
        {
            if (e.ResultType == TaskResultTypes.Success && e.Data is List<MessageModel> page)
            {
                ConversationOf(e.AsyncKey)?.ShowFrom(page, e.Info);
            }
        }
        #endregion

        #region receipts
        /// <summary>
        /// I read the chat (here or on another device) up to the time.
        /// </summary>
        public void HandleMarkMessagesAsRead(string keyId, long timeStamp)
        {
            var chat = string.IsNullOrEmpty(keyId) ? null : GetChater(keyId, false);
            if (chat == null)
            {
                return;
            }
            ConversationOf(keyId)?.ReadUpTo(timeStamp);
            if (chat.LastMsg == null || chat.LastMsg.TimestampNano <= timeStamp)
            {
                chat.UnreadMessagesCount = 0;
                Save(chat);
            }
        }

        public void HandleMarkAllUnreadChatersAsRead()
        {
            foreach (var chat in chats.ToList().Where(v => v.UnreadMessagesCount > 0))
            {
                StartAction(ActionTypes.MarkMessagesAsRead, new ActionParamer { Str0 = chat.KeyID, TimeStamp0 = chat.LastMsg?.TimestampNano ?? 0 });
                HandleMarkMessagesAsRead(chat.KeyID, long.MaxValue);
            }
        }

        public void HandleMarkDeliveredMessages(string keyId, long timeStamp)
        {
            ConversationOf(keyId, true)?.Delivered(timeStamp);
        }

        public void HandleMessageSeen(TaskResult e)
        {
            ConversationOf(e.AsyncKey, true)?.Seen(e.TimeStamp);
        }

        public void HandleGroupMessageSeen(TaskResult e)
        {
            ConversationOf(e.AsyncKey, true)?.Seen(e.TimeStamp);
        }

        /// <summary>
        /// The other side opened (BoolValue0) or left the chat.
        /// </summary>
        public void HandleChatOpenedOrClosed(TaskResult e)
        {
            var conversation = ConversationOf(e.AsyncKey, true);
            if (conversation != null)
            {
                conversation.PeerInChat = e.BoolValue0;
            }
        }

        /// <summary>
        /// Someone types in a chat.
        /// </summary>
        public void HandleTypingState(object data)
        {
            if (data is TypingData typing)
            {
                ConversationOf(typing.Buid, true)?.ShowTyping(typing.Typer);
            }
        }
        #endregion

        #region stories
        /// <summary>
        /// The server's list replaces the stories; a story push (Data1, the ids deleted) adds and
        /// removes. The first answer (PullValid) only says whether the server is asked.
        /// </summary>
        public void HandleSyncStories(TaskResult e)
        {
            if (e.ResultType != TaskResultTypes.Success)
            {
                return;
            }
            var added = e.Data as List<Story> ?? new List<Story>();
            var deleted = e.Data1 as List<string>;
            if (added.Count > 0)
            {
                // The stories' entry in the chat list.
                AddChats(new List<ChaterModel> { GetChater(StoryModel.StoryKeyId) });
            }
            Utils.InvokeOnUI(() =>
            {
                lock (sync)
                {
                    if (deleted == null)
                    {
                        stories.Clear();
                    }
                    foreach (var story in stories.Where(v => deleted?.Contains(v.ObjectId) == true || added.Any(a => a.ObjectId == v.ObjectId)).ToList())
                    {
                        stories.Remove(story);
                    }
                    foreach (var story in added)
                    {
                        int index = stories.TakeWhile(v => v.Timestamp > story.Timestamp).Count();
                        stories.Insert(index, story);
                    }
                }
            });
        }

        public void HandleDeleteStory(Story story)
        {
            if (story == null)
            {
                return;
            }
            Utils.InvokeOnUI(() =>
            {
                lock (sync)
                {
                    stories.Where(v => v.ObjectId == story.ObjectId).ToList().ForEach(v => stories.Remove(v));
                }
            });
        }

        /// <summary>
        /// A story of the id was viewed (by me on another device, or of mine by someone).
        /// </summary>
        public void HandleViewStory(TaskResult e)
        {
            foreach (var story in stories.ToList().Where(v => v.ObjectId == e.Info))
            {
                story.IsViewed = true;
            }
        }

        public void HandleReceiveStoryMessage(TaskResult e)
        {
            HandleSyncStories(e);
        }

        public void HandleMarkStoryAsViewed(HandleParamer para)
        {
            if (para.Model is Story story && !story.IsViewed)
            {
                StartAction(ActionTypes.ViewStory, new ActionParamer { Target = story });
            }
        }

        /// <summary>
        /// A reply to a story goes to its owner's chat as a message that refers to the story.
        /// </summary>
        public void HandleSendStoryReply(HandleParamer para)
        {
            var story = para.Model as Story;
            if (story == null || string.IsNullOrEmpty(para.Str0) || story.IsOwn)
            {
                return;
            }
            ConversationOf(story.Buid, true)?.SendText(para.Str0, new Newtonsoft.Json.Linq.JObject
            {
                ["type"] = "object_reply",
                ["object_id"] = story.ObjectId,
                ["object_type"] = "story",
                ["sender_uid"] = story.Buid
            });
        }

        /// <summary>
        /// Plays the stories of the user in the stories view.
        /// </summary>
        public void HandleOpenStory(string buid)
        {
            var list = stories.ToList().Where(v => v.Buid == buid).ToList();
            OnUI(() => ContentNavigator.Instance.ShowStories(list));
        }
        #endregion

        internal static object StartAction(ActionTypes type, ActionParamer para)
        {
            return MessagePlugEntry.Instance.StartAction(type, para);
        }

        /// <summary>
        /// Views exist only with a UI thread (the program sets Utils.UIContext); without one the
        /// view models work alone.
        /// </summary>
        internal static void OnUI(Action show)
        {
            if (Utils.UIContext != null)
            {
                Utils.InvokeOnUI(show);
            }
        }

        private class ChatOrder : IComparer<ChaterModel>
        {
            public int Compare(ChaterModel x, ChaterModel y)
            {
                if (x.IsTopMost != y.IsTopMost)
                {
                    return x.IsTopMost ? -1 : 1;
                }
                return y.LastMessageTime.CompareTo(x.LastMessageTime);
            }
        }
    }
}
