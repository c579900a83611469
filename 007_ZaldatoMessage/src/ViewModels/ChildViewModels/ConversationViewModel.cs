using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Zaldato.CommonHelper;
using Zaldato.CommonHelper.Collections;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Models.Messages;
using Zaldato.DataModel.Structs;
using Zaldato.Dispatcher.Base;

namespace Zaldato.Message.ViewModels.ChildViewModels
{
    /// <summary>
    /// One chat's conversation: its messages (history pages, what comes and what I send), the
    /// receipts of my messages and who types. Opening it loads the newest page and marks it read.
    /// </summary>
    public class ConversationViewModel : BaseViewModel
    {
        private const int PageSize = 20;
        /// <summary>
        /// A typing notice shows this long unless another comes.
        /// </summary>
        private const int TypingShownMs = 5000;
        private static readonly string[] PhotoTypes = { ".png", ".jpg", ".jpeg", ".bmp", ".gif", ".webp" };
        private static readonly string[] VideoTypes = { ".mp4", ".mov", ".avi", ".wmv", ".mkv" };
        private readonly object sync = new object();
        private bool isOpen;
        private bool loaded;
        private bool hasMore = true;
        private long deliveredTs;
        private long seenTs;
        private bool peerInChat;
        private UserModel typer;
        private int typingMark;
        private string focusedMessageKey;

        public ConversationViewModel(ChaterModel chater)
        {
            Chater = chater;
            KeyId = chater.KeyID;
            Messages = new SortedObservableCollection<MessageModel>(new MessageOrder());
        }

        public string KeyId { get; }

        public ChaterModel Chater { get; }

        /// <summary>
        /// Oldest first, by the server's time; messages still going come last.
        /// </summary>
        public SortedObservableCollection<MessageModel> Messages { get; }

        public bool IsOpen
        {
            get { return isOpen; }
            private set { isOpen = value; OnPropertyChanged(p => IsOpen); }
        }

        /// <summary>
        /// False once a page came back empty: the history is all here.
        /// </summary>
        public bool HasMore
        {
            get { return hasMore; }
            private set { hasMore = value; OnPropertyChanged(p => HasMore); }
        }

        /// <summary>
        /// My messages up to this server time have reached the other side.
        /// </summary>
        public long DeliveredTs
        {
            get { return deliveredTs; }
            private set { deliveredTs = value; OnPropertyChanged(p => DeliveredTs); }
        }

        /// <summary>
        /// My messages up to this server time were seen.
        /// </summary>
        public long SeenTs
        {
            get { return seenTs; }
            private set { seenTs = value; OnPropertyChanged(p => SeenTs); }
        }

        /// <summary>
        /// The other side has this chat open.
        /// </summary>
        public bool PeerInChat
        {
            get { return peerInChat; }
            set { peerInChat = value; OnPropertyChanged(p => PeerInChat); }
        }

        /// <summary>
        /// Who is typing now; null when nobody is.
        /// </summary>
        public UserModel Typer
        {
            get { return typer; }
            private set { typer = value; OnPropertyChanged(p => Typer); }
        }

        /// <summary>
        /// The message a jump went to.
        /// </summary>
        public string FocusedMessageKey
        {
            get { return focusedMessageKey; }
            private set { focusedMessageKey = value; OnPropertyChanged(p => FocusedMessageKey); }
        }

        #region open and close
        /// <summary>
        /// The server is told the chat is open; the first opening loads the newest page.
        /// </summary>
        public void Open()
        {
            IsOpen = true;
            StartAction(ActionTypes.OpenChat, new ActionParamer { Str0 = KeyId });
            if (!loaded)
            {
                loaded = true;
                LoadHistory();
            }
            MarkRead();
            MessagePlugEntry.Instance.CheckConnection();
        }

        /// <summary>
        /// Leaves the chat; the server is told only while no other chat was opened after it.
        /// </summary>
        public void CloseChat()
        {
            if (!IsOpen)
            {
                return;
            }
            IsOpen = false;
            if (ChatsListViewModel.Instance.CurrentConversation == this)
            {
                StartAction(ActionTypes.OpenChat, new ActionParamer());
                MessagePlugEntry.Instance.StopCheckConnection();
            }
        }

        /// <summary>
        /// Asks for the page before the oldest message here (the newest page at first).
        /// </summary>
        public void LoadHistory()
        {
            long before;
            lock (sync)
            {
                before = Messages.Where(v => v.TimestampNano > 0).Select(v => v.TimestampNano).DefaultIfEmpty(long.MaxValue).Min();
            }
            StartAction(ActionTypes.GetConversation, new ActionParamer { Str0 = KeyId, TimeStamp1 = before, Int0 = PageSize });
        }

        internal void HandleHistory(List<MessageModel> page, bool noMore)
        {
            loaded = true;
            Utils.InvokeOnUI(() =>
            {
                lock (sync)
                {
                    page.ForEach(v => Put(v, false));
                }
            });
            if (noMore || page.Count == 0)
            {
                HasMore = false;
            }
            if (ChatsListViewModel.Instance.IsReading(this))
            {
                MarkRead();
            }
        }

        /// <summary>
        /// A jump: the messages from the target on replace the ones here.
        /// </summary>
        internal void ShowFrom(List<MessageModel> page, string targetKey)
        {
            Utils.InvokeOnUI(() =>
            {
                lock (sync)
                {
                    Messages.Clear();
                    page.ForEach(v => Put(v, false));
                }
            });
            HasMore = true;
            FocusedMessageKey = targetKey;
        }

        /// <summary>
        /// The other side's messages up to the newest are read: the server is told and the chat
        /// has none unread.
        /// </summary>
        public void MarkRead()
        {
            List<MessageModel> unread;
            lock (sync)
            {
                unread = Messages.Where(v => v.IsUnread).ToList();
            }
            if (Chater.UnreadMessagesCount == 0 && unread.Count == 0)
            {
                return;
            }
            StartAction(ActionTypes.MarkMessagesAsRead, new ActionParamer { Str0 = KeyId, TimeStamp0 = Chater.LastMsg?.TimestampNano ?? 0 });
            unread.ForEach(v => v.IsUnread = false);
            Chater.UnreadMessagesCount = 0;
            StartAction(ActionTypes.DBUpdateByModel, new ActionParamer { Target = Chater });
            if (unread.Count > 0)
            {
                StartAction(ActionTypes.DBUpdateByModel, new ActionParamer { Models = unread });
            }
        }
        #endregion

        #region messages
        internal void AddMessage(MessageModel message)
        {
            if (typer != null && message.Sender_buid == typer.KeyID)
            {
                Typer = null;
            }
            Utils.InvokeOnUI(() =>
            {
                lock (sync)
                {
                    Put(message, true);
                }
            });
        }

        /// <summary>
        /// Adds the message; one with its key already here is replaced (at its sorted place: a sent
        /// message moves once it has the server's time) or, from a history page, kept.
        /// </summary>
        private void Put(MessageModel message, bool replace)
        {
            int index = Messages.ToList().FindIndex(v => v.KeyID == message.KeyID);
            if (index < 0)
            {
                Messages.Add(message);
            }
            else if (replace)
            {
                Messages[index] = message;
            }
        }

        internal void RemoveMessage(string keyId)
        {
            Utils.InvokeOnUI(() =>
            {
                lock (sync)
                {
                    Messages.Where(v => v.KeyID == keyId).ToList().ForEach(v => Messages.Remove(v));
                }
            });
        }

        internal void MarkDeleted(MessageModel message)
        {
            lock (sync)
            {
                Messages.Where(v => v.KeyID == message.KeyID).ToList().ForEach(v => v.MessageDeleted = true);
            }
        }

        internal void Clear()
        {
            Utils.InvokeOnUI(() =>
            {
                lock (sync)
                {
                    Messages.Clear();
                }
            });
            loaded = IsOpen;
        }

        internal void ReadUpTo(long timeStamp)
        {
            lock (sync)
            {
                Messages.Where(v => v.IsUnread && v.TimestampNano <= timeStamp).ToList().ForEach(v => v.IsUnread = false);
            }
        }

        internal void Delivered(long timeStamp)
        {
            if (timeStamp > DeliveredTs)
            {
                DeliveredTs = timeStamp;
            }
        }

        internal void Seen(long timeStamp)
        {
            if (timeStamp > SeenTs)
            {
                SeenTs = timeStamp;
            }
            Delivered(timeStamp);
        }

        internal void ShowTyping(UserModel user)
        {
            int mark;
            lock (sync)
            {
                mark = ++typingMark;
            }
            Typer = user;
            Utils.DelayExecute(TypingShownMs, () =>
            {
                if (mark == typingMark)
                {
                    Typer = null;
                }
            });
        }
        #endregion

        #region the user's actions
        /// <summary>
        /// Sends a text (with imdata, a message of that kind); it shows through the core's sending
        /// results.
        /// </summary>
        public void SendText(string text, JObject imdata = null)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return;
            }
            StartAction(ActionTypes.MessageReceived, new ActionParamer
            {
                SendModel = new MsgSendModel { Buid = KeyId, Content = text, Imdata = imdata, SendMessageType = MessageContentType.Text }
            });
        }

        /// <summary>
        /// Sends a file: a photo or a video by its type, any other as a file.
        /// </summary>
        public void SendFile(string path)
        {
            var file = new FileInfo(path);
            if (!file.Exists)
            {
                return;
            }
            string extension = file.Extension.ToLowerInvariant();
            var type = PhotoTypes.Contains(extension) ? MessageContentType.Photo
                : VideoTypes.Contains(extension) ? MessageContentType.Video
                : MessageContentType.File;
            StartAction(ActionTypes.MessageReceived, new ActionParamer
            {
                SendModel = new MsgSendModel
                {
                    Buid = KeyId,
                    SendMessageType = type,
                    FileInfo = new AppendFileInfo { FullPath = file.FullName, FileSize = file.Length }
                }
            });
        }

        public void SendSticker(Sticker sticker)
        {
            StartAction(ActionTypes.MessageReceived, new ActionParamer
            {
                SendModel = new MsgSendModel { Buid = KeyId, Imdata = sticker.GetIMData(), SendMessageType = MessageContentType.Sticker }
            });
        }

        /// <summary>
        /// Forwards a message of this chat to another chat.
        /// </summary>
        public void Forward(MessageModel message, string toKeyId)
        {
            StartAction(ActionTypes.ShareMessage, new ActionParamer { Str0 = toKeyId, Target = message });
        }

        /// <summary>
        /// Deletes a message for me alone, or (mine) for everyone.
        /// </summary>
        public void DeleteMessage(MessageModel message, bool onlyMe)
        {
            StartAction(ActionTypes.DeleteChatHistory, new ActionParamer { Str0 = KeyId, Target = message, BoolValue0 = onlyMe });
        }

        public void ClearHistory()
        {
            StartAction(ActionTypes.DeleteChatHistory, new ActionParamer { Str0 = KeyId });
        }

        /// <summary>
        /// Jumps to the message a reply quotes, by its author and time as the reply's
        /// ReplySourceKeyID is built; the chat then shows the messages from it on.
        /// </summary>
        public void GotoQuote(MessageReplyMessage reply)
        {
            var quote = reply.QuoteMessage;
            if (quote != null && (long.TryParse(quote.TimeStamp, out long ts) || long.TryParse(quote.SenderTimeStampNano, out ts)))
            {
                StartAction(ActionTypes.GotoMessage, new ActionParamer { Str0 = KeyId, Str1 = quote.AuthorUid, TimeStamp0 = ts, TimeStamp1 = ts });
            }
        }

        public void SendTyping(string text)
        {
            StartAction(ActionTypes.SendTypingState, new ActionParamer { Str0 = KeyId, Str1 = "typing", Str2 = text });
        }
        #endregion

        private static object StartAction(ActionTypes type, ActionParamer para)
        {
            return ChatsListViewModel.StartAction(type, para);
        }

        private class MessageOrder : IComparer<MessageModel>
        {
            public int Compare(MessageModel x, MessageModel y)
            {
                long a = x.TimestampNano > 0 ? x.TimestampNano : long.MaxValue;
                long b = y.TimestampNano > 0 ? y.TimestampNano : long.MaxValue;
                return a != b ? a.CompareTo(b) : x.SentTimestamp.CompareTo(y.SentTimestamp);
            }
        }
    }
}
