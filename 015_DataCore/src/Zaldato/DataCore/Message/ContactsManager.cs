/*
 * Routes contact and chat-list events, chosen by the message's name value, to handlers that update
 * the shared contact and chat state. Buddy add and update events pull a group or user model from
 * ContactHashPool, fill it from the event JSON, and mark it as a buddy. Buddy removal clears that
 * mark instead. Both paths set the current user's ContactsHash to null and raise a Market event.
 * Database writes are queued through ForDBTask, while notes, topped chats and hidden chats are
 * handed to ForChatersTask.
 */
using System;
using Zaldato.CommonHelper;
using Zaldato.CommonLog;
using Zaldato.DataCommon;
using Zaldato.DataCore.Internal;
using Zaldato.DataCore.Tasks;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Structs;
using Zaldato.DB;
using Zaldato.DB.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Zaldato.DataCore.Message
{
    internal sealed class ContactsManager
    {
        /// <summary>
        /// The instance is built on the first read of Instance. With the default Lazy mode, only
        /// one thread runs the constructor, so every caller shares one object.
        /// </summary>
        private static readonly Lazy<ContactsManager> lazy = new Lazy<ContactsManager>(() => new ContactsManager());

        internal static ContactsManager Instance
        {
            get { return lazy.Value; }
        }

        private ContactsManager()
        {
        }

        /// <summary>
        /// A missing name value gives a null string, which matches no case and ends in the warning
        /// branch. The icon, added and status events share one handler because each carries a list
        /// of contact JSON to merge.
        /// </summary>
        internal void HandleMessage(JObject message)
        {
            String name = message.Value<String>(Constants.MSG_ATTR_NAME);
            switch (name)
            {
                case Constants.EVENT_BUDDY_ICON:
                case Constants.EVENT_BUDDY_ADDED:
                case Constants.EVENT_BUDDY_STATUS:
                    HandleBuddyAddedOrUpdated(message);
                    break;
                case Constants.EVENT_BUDDY_REMOVED:
                    HandleBuddyRemoved(message);
                    break;
                case Constants.EVENT_CONTACT_NOTE_UPDATED:
                    HandleContactNoteUpdated(message);
                    break;
                case "full_list":
                    HandleContactNoteFullList(message);
                    break;
                case Constants.EVENT_CHAT_DELETED:
                    HandleHideChat(message);
                    break;
                case Constants.EVENT_CHAT_TOPPED:
                    HandleChatTop(message);
                    break;
                case Constants.EVENT_CHAT_UNTOPPED:
                    HandleChatUnTop(message);
                    break;
                default:
                    LogHelper.Warn("unknown name: " + name);
                    break;
            }
        }

        /// <summary>
        /// The version is stored on the user and persisted before any note is applied. Each list
        /// entry is then passed on as a buid and note pair, e.g. {"buid":"a","note":"hi"} becomes
        /// UpdateNoteData("a","hi").
        /// </summary>
        private void HandleContactNoteFullList(JObject message)
        {
            var eObj = message.Value<JObject>(Constants.MSG_ATTR_EDATA);
            String type = eObj.Value<String>(Constants.MSG_ATTR_TYPE);
            long version = eObj.Value<long>(Constants.MSG_ATTR_VERSION);

            ZALDATO.Instance.User.ContactsVersion = version;
            ForChatersTask.Instance.SaveContactsVersion(version);

            foreach (var item in eObj.Value<JArray>(Constants.MSG_ATTR_LIST))
            {
                String buid = item.Value<String>(Constants.MSG_ATTR_BUID);
                String note = item.Value<String>(Constants.MSG_ATTR_NOTE);
                ForChatersTask.Instance.UpdateNoteData(buid, note);
            }
        }

        /// <summary>
        /// This is the keyed form of the note update: contactnotes maps each buid to its note. If
        /// edata or contactnotes is absent, nothing changes. For a string token, ToString yields
        /// the raw text, so {"a":"hi"} passes "hi".
        /// </summary>
        private void HandleContactNoteUpdated(JObject message)
        {
            var eObj = message.Value<JObject>(Constants.MSG_ATTR_EDATA);
            if (eObj == null) { return; }

            var notes = eObj.Value<JObject>(Constants.MSG_ATTR_CONTACTNOTES);
            if (notes == null) { return; }

            foreach (var item in notes)
            {
                String buid = item.Key;
                String note = item.Value.ToString();
                ForChatersTask.Instance.UpdateNoteData(buid, note);
            }
        }

        /// <summary>
        /// Only the buid is read here; un-topping passes false with -1 as the timestamp.
        /// </summary>
        private void HandleChatUnTop(JObject message)
        {
            var eObj = message.Value<JObject>(Constants.MSG_ATTR_EDATA);
            String buid = eObj.Value<String>(Constants.MSG_ATTR_BUID);
            ForChatersTask.Instance.HandleChatTop(buid, false,-1L);
        }

        /// <summary>
        /// Each entry in toppedChats carries its own buid and ts and is topped separately. A
        /// missing array topples nothing.
        /// </summary>
        private void HandleChatTop(JObject message)
        {
            var eObj = message.Value<JObject>(Constants.MSG_ATTR_EDATA);
            JArray toppedChats = eObj.Value<JArray>(Constants.MSG_ATTR_TOPPEDCHATS);
            if (toppedChats != null)
            {
                foreach (var item in toppedChats)
                {
                    string buid = item.Value<String>(Constants.MSG_ATTR_BUID);
                    long ts = item.Value<long>(Constants.MSG_ATTR_TS);
                    ForChatersTask.Instance.HandleChatTop(buid, true, ts);
                }
            }
        }

        private void HandleHideChat(JObject message)
        {
            var eObj = message.Value<JObject>(Constants.MSG_ATTR_EDATA);
            String buid = eObj.Value<String>(Constants.MSG_ATTR_BUID);
            ForChatersTask.Instance.HandleHideChat(buid);
        }

        /// <summary>
        /// Unlike the other handlers, edata is an array here, with one contact object per element.
        /// A new model is filled from the JSON, announced and added to the database. An existing
        /// model is refilled in memory, but it is announced and written only if it was not already
        /// a buddy.
        /// </summary>
        private void HandleBuddyAddedOrUpdated(JObject message)
        {
            var contacts = message.Value<JArray>(Constants.MSG_ATTR_EDATA);
            foreach (var item in contacts)
            {
                String buid = item.Value<String>(Constants.MSG_ATTR_BUID);
                if (Utils.IsGroupBuid(buid))
                {
                    bool isNewModel;
                    GroupModel group = ContactHashPool.PullModel<GroupModel>(buid, out isNewModel);
                    if (isNewModel)
                    {
                        // PopulateObject copies the properties present in the JSON onto the pooled
                        // instance and leaves the others as they were.
                        JsonConvert.PopulateObject(item.ToString(), group);
                        group.IsBuddy = true;
                        InternalMakeBuddy(group);
                        ForDBTask.Instance.DBAddByModel(new ActionParamer() { Target = group });
                    }
                    else
                    {
                        // Existing buddies still receive the new JSON values in memory, but the
                        // branch below skips the database write and the BuddyAdded event for them.
                        JsonConvert.PopulateObject(item.ToString(), group);
                        if (!group.IsBuddy)
                        {
                            InternalMakeBuddy(group);
                            ForDBTask.Instance.DBUpdateByModel(new ActionParamer() { Target = group });
                        }
                    }
                }
                else
                {
                    bool isNewModel;
                    UserModel user = ContactHashPool.PullModel<UserModel>(buid, out isNewModel);
                    if (isNewModel)
                    {
                        JsonConvert.PopulateObject(item.ToString(), user);
                        user.IsBuddy = true;

                        InternalMakeBuddy(user);
                        // The stored user record is read by KeyID so that its Remark carries over
                        // to the new model. A failed lookup or a non-UserModel result leaves
                        // Remark as the JSON set it.
                        TaskResult t = DBMarket.Instance.Execute(DBActionTypes.GetByKeyID, new ActionParamer() { Str0 = typeof(UserModel).ToString(), Str1 = user.KeyID });
                        if (t.ResultType == TaskResultTypes.Success)
                        {
                            UserModel userFromDb = t.Data as UserModel;
                            if (userFromDb != null)
                            {
                                user.Remark = userFromDb.Remark;
                            }
                        }
                        // The add is queued after the Remark copy, so the stored record includes
                        // it.
                        ForDBTask.Instance.DBAddByModel(new ActionParamer() { Target = user });
                    }
                    else
                    {
                        JsonConvert.PopulateObject(item.ToString(), user);
                        if (!user.IsBuddy)
                        {
                            InternalMakeBuddy(user);
                            ForDBTask.Instance.DBUpdateByModel(new ActionParamer() { Target = user });
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Buids that Utils.IsGroupMemberBuid accepts are ignored, and only other contacts are
        /// unmarked.
        /// </summary>
        private void HandleBuddyRemoved(JObject message)
        {
            var eObj = message.Value<JObject>(Constants.MSG_ATTR_EDATA);
            var buid = (eObj.Value<String>(Constants.MSG_ATTR_BUID));
            if (!Utils.IsGroupMemberBuid(buid))
            {
                RemoveBuddy(buid);
            }
        }

        /// <summary>
        /// GetModel is used rather than PullModel, so an unknown buid creates nothing and does
        /// nothing. Group models are unmarked only in memory. User models also lose their Remark
        /// and get a database update. BuddyDeleted fires in both cases.
        /// </summary>
        private void RemoveBuddy(string buid)
        {
            HeadModel contact = ContactHashPool.GetModel<HeadModel>(buid);
            if (contact != null)
            {
                ZALDATO.Instance.User.ContactsHash = null;
                if (contact.IsBuddy)
                {
                    contact.IsBuddy = false;
                }
                if (contact is UserModel userModel)
                {
                    userModel.Remark = string.Empty;
                    ForDBTask.Instance.DBUpdateByModel(new ActionParamer() { Target = userModel });
                }
                Market.Instance.OnReceivedData(ActionTypes.BuddyDeleted, new TaskResult { Data = contact });
            }
        }

        /// <summary>
        /// Shared by both add paths. Callers run it before they queue their database write, so
        /// listeners get BuddyAdded before the add or update is queued.
        /// </summary>
        private void InternalMakeBuddy(HeadModel contact)
        {
            contact.IsBuddy = true;
            ZALDATO.Instance.User.ContactsHash = null;
            Market.Instance.OnReceivedData(ActionTypes.BuddyAdded, new TaskResult { Data = contact });
        }
    }
}
