/*
 * Serves the chat list and the contact list for the rest of the app. StartTask sends each
 * registered action to a handler, and most handlers hand the ActionParamer to NetMarket with a
 * success or dispatcher-ack callback and return null at once. Their results come later through
 * Market.Instance.OnReceivedData, after the callback has changed the shared ChaterHashPool and
 * ContactHashPool caches and written them through DBMarket or ForDBTask. The chat and contact sync
 * versions and the contacts hash are kept on ZALDATO.Instance.User. A network chat refresh ends by
 * re-fetching the topped chats, and a full buddy-list sync is followed by an async contact-note
 * sync.
 */
using Zaldato.AppCenter;
using Zaldato.ChannelNetwork;
using Zaldato.CommonHelper;
using Zaldato.CommonLog;
using Zaldato.DataCommon;
using Zaldato.DataCore.Internal;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Structs;
using Zaldato.DB;
using Zaldato.DB.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Zaldato.DataCore.Tasks
{
    /// <summary>
    /// Each handler must tolerate being called from network callbacks, because the callbacks change
    /// pooled models that other code holds.
    /// </summary>
    sealed class ForChatersTask : BaseTask
    {
        /// <summary>
        /// Holds the most recently constructed task; Instance returns null until a constructor has
        /// run.
        /// </summary>
        static ForChatersTask _instance;
        public static ForChatersTask Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Each construction overwrites _instance, so a second instance replaces the one other
        /// tasks reach through Instance.
        /// </summary>
        public ForChatersTask()
        {
            _instance = this;
        }
        /// <summary>
        /// The actions this task claims. Adding an action here also needs a case in StartTask, or
        /// it falls to the default branch and returns UndoInfo.
        /// </summary>
        protected override List<ActionTypes> RegisterTaskType()
        {
            return new List<ActionTypes>
            {
                ActionTypes.GetChaters,
                ActionTypes.AddStoryEnter,
                ActionTypes.SyncBuddyList,
                ActionTypes.GetChaterById,
                ActionTypes.GetHeadModelById,
                ActionTypes.Favorite,
                ActionTypes.DeleteBuddy,
                ActionTypes.AddBuddy,
                ActionTypes.BlockContact,
                ActionTypes.Muted,
                ActionTypes.GetAllBuddies,
                ActionTypes.GetBlockedBuddies,
                ActionTypes.GetAccountData,
                ActionTypes.GetAllGroups,
                ActionTypes.DeleteChat,
                ActionTypes.HideChat,
                ActionTypes.StickyChat,
                ActionTypes.GetToppedChats,
                ActionTypes.GetLastMessageByNet,
                ActionTypes.SetRemarkName,
                ActionTypes.GetShareProfile,
                ActionTypes.RecentContact
            };
        }
        /// <summary>
        /// Only some actions answer synchronously: GetChaterById, GetHeadModelById, GetAllBuddies,
        /// GetAllGroups, RecentContact and AddStoryEnter return models. The others return null, and
        /// their outcome arrives through callbacks and Market events.
        /// </summary>
        protected internal override object StartTask(ActionTypes actionType, ActionParamer para)
        {
            switch (actionType)
            {
                case ActionTypes.GetChaters:
                    return GetChaters(para);
                case ActionTypes.AddStoryEnter:
                    return AddStoryEnter(para);
                case ActionTypes.SyncBuddyList:
                    return SyncBuddyList(actionType, para);
                case ActionTypes.GetChaterById:
                    // Here BoolValue0 means "also write the chat to the database", while for
                    // GetHeadModelById below it means "do not create a user entry".
                    return GetChaterById(para.Str0, para.BoolValue0);
                case ActionTypes.GetHeadModelById:
                    return GetHeadModelById(para.Str0, para.BoolValue0);

                case ActionTypes.Favorite:
                    return Favorite(actionType, para);

                case ActionTypes.DeleteBuddy:
                    return DeleteBuddy(actionType, para);

                case ActionTypes.AddBuddy:
                    return AddBuddy(actionType, para);

                case ActionTypes.BlockContact:
                    return BlockContact(actionType, para);

                case ActionTypes.Muted:
                    return Muted(actionType, para);

                case ActionTypes.GetAllBuddies:
                    return GetAllBuddies(para);
                case ActionTypes.GetBlockedBuddies:
                    return GetBlockedBuddies(actionType, para);

                case ActionTypes.GetAccountData:
                    return GetAccountData(actionType, para);

                case ActionTypes.GetAllGroups:
                    return GetAllGroups();

                case ActionTypes.DeleteChat:
                    return DeleteChat(para);
                case ActionTypes.HideChat:
                    return HideChat(para);
                case ActionTypes.StickyChat:
                    return StickyChat(para);
                case ActionTypes.GetToppedChats:
                    return GetToppedChats(para);
                case ActionTypes.GetLastMessageByNet:
                    // Target is read with an as-cast, so the caller must pass a ChaterModel.
                    return UpdateLastMsgByNet(para.Target as ChaterModel);
                case ActionTypes.SetRemarkName:
                    return SetRemark(para);
                case ActionTypes.GetShareProfile:
                    return GetShareProfile(para);
                case ActionTypes.RecentContact:
                    return RecentContact();
                default:
                    // Any action that reaches StartTask without a case gets UndoInfo back instead
                    // of null.
                    return UndoInfo;
            }
        }

        /// <summary>
        /// This replaces any SuccessCallback the caller set with an empty one, so the ExportProfile
        /// reply is not processed or published here.
        /// </summary>
        private object GetShareProfile(ActionParamer para)
        {
            para.SuccessCallback = result =>
            {
            };
            NetMarket.Instance.Work(NetActionTypes.ExportProfile, para);

            return null;
        }

        /// <summary>
        /// Also called at the end of UpdateChaters, so every network chat refresh re-reads the
        /// topped chats from the server.
        /// </summary>
        private object GetToppedChats(ActionParamer para)
        {
            para.SuccessCallback = result =>
            {
                HandleGetToppedChats(result);
            };

            NetMarket.Instance.Work(NetActionTypes.GetAllStickyChat, para);

            return null;
        }

        /// <summary>
        /// Makes the local topped state match the server's list. Local topped chats missing from
        /// the server list are un-topped. Each server entry is pulled into the pool, creating it if
        /// needed, and is topped only when the local TopMostTs is not newer. For example, with a
        /// local TopMostTs of 500, a server ts of 400 leaves the chat unchanged and unsaved, while
        /// 600 sets TopMostTs to 600 and tops it. All changed chats are saved in one batch.
        /// </summary>
        private void HandleGetToppedChats(JToken result)
        {
            // A non-success status leaves every chat untouched.
            if (result.Value<string>("status") == "success")
            {
                List<ChaterModel> chaters = new List<ChaterModel>();
                Dictionary<string, long> records = new Dictionary<string, long>();
                JArray arr = result.Value<JArray>("result");
                if (arr != null)
                {
                    foreach (JToken item in arr)
                    {
                        string buid = item.Value<string>("buid");
                        long ts = item.Value<long>("ts");
                        // Dictionary.Add throws ArgumentException if a buid appears twice, which
                        // ends the handler before anything is saved.
                        records.Add(buid, ts);
                    }
                }
                foreach (ChaterModel item in ChaterHashPool.GetAllChaterModels().Where(v => v.IsTopMost))
                {
                    if (!records.ContainsKey(item.KeyID))
                    {
                        item.IsTopMost = false;
                        chaters.Add(item);
                    }
                }
                foreach (var item in records)
                {
                    bool createNew;
                    // createNew is ignored: a chat known only to the server goes through the same
                    // timestamp check as a pooled one.
                    ChaterModel chater = ChaterHashPool.PullModel(item.Key, out createNew);
                    if (chater.TopMostTs <= item.Value)
                    {
                        chater.TopMostTs = item.Value;
                        chater.IsTopMost = true;
                        chaters.Add(chater);
                    }
                }
                if (chaters.Count > 0)
                {
                    // Only chats whose topped state changed are written.
                    ForDBTask.Instance.DBUpdateByModel(new ActionParamer { Models = chaters });
                }
            }
        }

        /// <summary>
        /// An empty Str0 sends nothing. No callback is set, so the local topped flag is not changed
        /// here. HideChat sends this same request with BoolValue0 false after hiding a chat.
        /// </summary>
        private object StickyChat(ActionParamer para)
        {
            if (string.IsNullOrEmpty(para.Str0)) return null;
            NetMarket.Instance.Work(NetActionTypes.SaveStickyInfo, para);
            return null;
        }


        /// <summary>
        /// The local hide happens only after DelChat succeeds. HandleHideChat changes only the
        /// cached chat and writes nothing to the database. The follow-up SaveStickyInfo with
        /// BoolValue0 false then clears the server's topped state for the same buid.
        /// </summary>
        private object HideChat(ActionParamer para)
        {
            para.SuccessCallback = result =>
            {
                HandleHideChat(para.Str0);
                NetMarket.Instance.Work(NetActionTypes.SaveStickyInfo, new ActionParamer { Str0 = para.Str0, BoolValue0 = false });
            };

            NetMarket.Instance.Work(NetActionTypes.DelChat, para);
            return null;
        }

        /// <summary>
        /// Str0 is the contact id and Str1 the new remark.
        /// </summary>
        private object SetRemark(ActionParamer para)
        {
            TaskResult tr = new TaskResult
            {
                ResultType = TaskResultTypes.Success
            };
            // The caller's dispatcher-ack callback is detached from para so NetMarket cannot fire
            // it early. It runs only after the remark has been applied and written.
            Action disCallback = para.onDispatcherAckCallback;
            para.onDispatcherAckCallback = null;
            para.SuccessCallback = (JToken res) =>
            {
                // With the default notCreate of false, an unknown user id creates a pool entry.
                // Group and file-helper ids give a non-UserModel, so their remark is dropped and
                // the ack callback never runs.
                UserModel target = GetHeadModelById(para.Str0) as UserModel;
                if (target != null)
                {
                    target.Remark = para.Str1;
                    DBMarket.Instance.Execute(DBActionTypes.Update, new ActionParamer { Target = target });
                    if (disCallback != null)
                    {
                        disCallback();
                    }
                }
            };
            NetMarket.Instance.Work(NetActionTypes.SaveRemarkName, para);
            return null;
        }

        /// <summary>
        /// A purely local delete that sends no network request. A Target that is not a ChaterModel
        /// is ignored. The same para, still carrying the chat as Target, is written back.
        /// </summary>
        private object DeleteChat(ActionParamer para)
        {
            ChaterModel target = para.Target as ChaterModel;
            if (target != null)
            {
                target.IsTopMost = false;
                target.ShowInChatsList = false;
                ForDBTask.Instance.DBUpdateByModel(para);
            }
            return null;
        }
        #region  ContactsAction 
        /// <summary>
        /// Passes para through untouched, so any callbacks the caller set stay in place for
        /// NetMarket.
        /// </summary>
        private object GetAccountData(ActionTypes actionType, ActionParamer para)
        {
            NetMarket.Instance.Work(NetActionTypes.GetAccountData, para);
            return null;
        }

        /// <summary>
        /// The reply is the blocked list itself. Each entry is merged into its cached contact and
        /// marked blocked. UpdateContacts then unblocks cached contacts missing from the list and
        /// saves everything. BoolValue0 true means sync only, with nothing published. AsyncKey is
        /// copied into the result so the caller can match it to its request.
        /// </summary>
        private object GetBlockedBuddies(ActionTypes actionType, ActionParamer para)
        {
            TaskResult tr = new TaskResult { ResultType = TaskResultTypes.Data, AsyncKey = para.AsyncKey };
            para.SuccessCallback = result =>
            {
                List<HeadModel> tempModels = new List<HeadModel>();
                // The response is iterated directly, so this path expects a bare array rather than
                // the status/result envelope other replies use.
                foreach (JToken item in result)
                {
                    JObject jObject = item.ToObject<JObject>();
                    string id = jObject.Value<string>("buid");
                    // notCreate is left false, so an unknown id gets a fresh pool entry for
                    // PopulateObject to fill.
                    HeadModel tempModel = GetHeadModelById(id);
                    // Only fields present in the JSON overwrite the cached model; all other fields
                    // keep their current values.
                    JsonConvert.PopulateObject(jObject.ToString(), tempModel);
                    tempModel.IsBlocked = true;
                    tempModels.Add(tempModel);
                }
                UpdateContacts(tempModels);
                if (!para.BoolValue0)
                {
                    tr.Data = tempModels;
                    Market.Instance.OnReceivedData(actionType, tr);
                }
            };

            NetMarket.Instance.Work(NetActionTypes.GetBlockedBuddies, para);
            return null;
        }

        /// <summary>
        /// The contact picker's list: whom the chats in the chat list are with, newest first. The
        /// picker adds the file helper itself.
        /// </summary>
        private List<HeadModel> RecentContact()
        {
            return ChaterHashPool.GetAllChaterModels()
                .Where(v => v.ShowInChatsList && v.ChatTarget != null && !(v.ChatTarget is FileHelperModel))
                .OrderByDescending(v => v.LastMessageTime).Select(v => v.ChatTarget).ToList();
        }

        /// <summary>
        /// Returns the cached buddies plus any extra ids passed in para.Models as a
        /// List&lt;string&gt;. Extra ids not in the pool are skipped. Duplicates are not removed,
        /// so an extra id that is already a buddy appears twice.
        /// </summary>
        private List<HeadModel> GetAllBuddies(ActionParamer para)
        {
            List<HeadModel> buddies = ContactHashPool.GetAllHeadModels().Where(x => x.IsBuddy).ToList();
            List<string> extraIds = para.Models as List<string> ;
            if (extraIds != null && extraIds.Count > 0)
            {
                foreach (var item in extraIds)
                {
                    var model = ContactHashPool.GetModel<HeadModel>(item);
                    if (model != null)
                    {
                        buddies.Add(model);
                    }
                }
            }
            return buddies;
        }

        private object Muted(ActionTypes actionType, ActionParamer para)
        {
            // The server request uses the id converted by Utils.GetGid, but the cached model is
            // looked up by the id as given, so both are needed.
            string buid = Utils.GetGid(para.Str0);
            string oldBuid = para.Str0;
            HeadModel target = GetHeadModelById(oldBuid);
            // The mute flag is applied and stored only when the dispatcher acks. This replaces any
            // ack callback the caller had set, and it updates the model resolved before the
            // request.
            para.onDispatcherAckCallback = () =>
             {
                 target.IsMuted = para.BoolValue0;
                 UpdateContact(target);
             };
            para.Str0 = buid;

            NetMarket.Instance.Work(NetActionTypes.Muted, para);
            return null;
        }

        /// <summary>
        /// On success the blocked flag is set and stored. Only blocking, not unblocking, publishes
        /// the contact under the BlockContact action.
        /// </summary>
        private object BlockContact(ActionTypes actionType, ActionParamer para)
        {
            HeadModel target = GetHeadModelById(para.Str0);
            para.SuccessCallback = result =>
            {
                target.IsBlocked = para.BoolValue0;
                UpdateContact(target);
                if (target.IsBlocked)
                {
                    Market.Instance.OnReceivedData(actionType, new TaskResult { Model = target });
                }
            };

            NetMarket.Instance.Work(NetActionTypes.BlockContact, para);
            return null;
        }

        /// <summary>
        /// A straight pass-through: the local buddy flag is not changed here.
        /// </summary>
        private object AddBuddy(ActionTypes actionType, ActionParamer para)
        {
            NetMarket.Instance.Work(NetActionTypes.AddBuddy, para);
            return null;
        }

        /// <summary>
        /// A straight pass-through like AddBuddy, with no local change here.
        /// </summary>
        private object DeleteBuddy(ActionTypes actionType, ActionParamer para)
        {
            NetMarket.Instance.Work(NetActionTypes.DeleteBuddy, para);
            return null;
        }

        private object Favorite(ActionTypes actionType, ActionParamer para)
        {
            // The flag is copied before the request, so later changes to para.BoolValue0 do not
            // affect what the callback applies.
            var isFavorite = para.BoolValue0;
            para.SuccessCallback = result =>
            {
                HeadModel target = GetHeadModelById(para.Str0);
                target.IsFavorite = isFavorite;
                UpdateContact(target);
            };

            NetMarket.Instance.Work(NetActionTypes.Favorite, para);
            return null;
        }

        /// <summary>
        /// With BoolValue0 false nothing is requested: a Data result with PullValid false is
        /// published at once. With true, the cached contacts hash is sent and the reply goes to
        /// UpdateBuddys.
        /// </summary>
        private object SyncBuddyList(ActionTypes actionType, ActionParamer para)
        {
            if (!para.BoolValue0)
            {
                TaskResult tr = new TaskResult { ResultType = TaskResultTypes.Data, PullValid = false };
                Market.Instance.OnReceivedData(ActionTypes.SyncBuddyList, tr);
            }
            else
            {
                // The caller's ack callback is captured, moved into the success callback to run
                // before the reply is processed, and then cleared from para so NetMarket does not
                // also fire it.
                var parCallback = para.onDispatcherAckCallback;
                para.SuccessCallback = (response) =>
                {
                    parCallback?.Invoke();
                    UpdateBuddys(actionType, response);
                };
                para.onDispatcherAckCallback = null;
                // The members hash held: the server answers an unchanged list with primitives only.
                para.Str0 = ZALDATO.Instance.User.ContactsHash;
                NetMarket.Instance.Work(NetActionTypes.RefreshBuddyList, para);
            }
            return null;
        }

        /// <summary>
        /// Handles the three reply shapes. If members_hash is present, the reply carries the full
        /// member list: the hash is stored, the diff is applied and GetContactsIds is published. If
        /// there is no new hash and no cached hash, Flag 2 is published. If a hash is cached, the
        /// reply carries one primitive per buddy user. A null reply publishes Flag 1 to both
        /// listeners.
        /// </summary>
        private void UpdateBuddys(ActionTypes actionType, JToken response)
        {
            var tr = new TaskResult { ResultType = TaskResultTypes.Success };
            if (response != null)
            {
                var contactsHash = response.Value<string>("members_hash");
                if (contactsHash != null)
                {
                    tr.ResultType = TaskResultTypes.Data;
                    // The hash is stored before the members are applied. RemoveBuddy and
                    // InternalMakeBuddy clear it, so any buddy added or removed in this same pass
                    // leaves the next sync sending a null hash.
                    ZALDATO.Instance.User.ContactsHash = contactsHash;

                    UpdateFromMembersResponse(actionType, response.Value<JArray>("members"));
                    Market.Instance.OnReceivedData(ActionTypes.GetContactsIds, tr);
                    return;
                }
                else if (ZALDATO.Instance.User.ContactsHash == null)
                {
                    tr.Flag = 2;
                    Market.Instance.OnReceivedData(actionType, tr);
                    return;
                }
                else
                {
                    JArray primitives = response.Value<JArray>("primitives");
                    // Only buddy UserModels count, sorted by KeyID, so primitives[i] goes to the
                    // i-th user in that order. For example, users A, B, C with primitives [x, y,
                    // z] give A=x, B=y, C=z.
                    var users = ContactHashPool.GetAllHeadModels().Where(x => x.IsBuddy && x is UserModel).Cast<UserModel>().OrderBy(x => x.KeyID).ToList();

                    // A missing array or a count mismatch cannot be paired. It clears the cached
                    // hash so the next request sends none, and it publishes Flag 2.
                    if (primitives == null || users.Count != primitives.Count)
                    {
                        LogHelper.Info(string.Format("Primitives count different after sync. Weird. Got: {0}, Expected: {1}. Resyncing contacts.", primitives == null ? 0 : primitives.Count, users.Count), "UpdateBuddys");
                        ZALDATO.Instance.User.ContactsHash = null;
                        tr.Flag = 2;
                        Market.Instance.OnReceivedData(actionType, tr);
                        return;
                    }
                    for (int i = 0; i < primitives.Count; i++)
                    {
                        // The parse ignores case; a name that is not a Primitive member throws
                        // ArgumentException.
                        users[i].Primitive = (Primitive)Enum.Parse(typeof(Primitive), primitives[i].ToString(), true);
                    }
                    // The primitives path publishes Flag 1 on both the sync action and
                    // GetContactsIds, the same as the null-reply path below.
                    tr.Flag = 1;
                    Market.Instance.OnReceivedData(actionType, tr);
                    Market.Instance.OnReceivedData(ActionTypes.GetContactsIds, tr);
                    return;
                }
            }
            LogHelper.Error("SyncBuddyList response is null!");
            tr.Flag = 1;
            Market.Instance.OnReceivedData(actionType, tr);
            Market.Instance.OnReceivedData(ActionTypes.GetContactsIds, tr);
        }

        /// <summary>
        /// Applies a full member list. Cached buddies whose buid is absent are removed one by one.
        /// Every member is then pulled into the pool as a group or a user, depending on its buid,
        /// and filled from its JSON, and members not yet buddies are made buddies. The complete
        /// buddy list is then published with PullValid true and handed to SyncAllChanges.
        /// </summary>
        private void UpdateFromMembersResponse(ActionTypes actionType, JArray members)
        {
            LogHelper.Debug("updating members from response");

            List<HeadModel> cachedContacts = ContactHashPool.GetAllHeadModels().Where(v => v.IsBuddy).ToList();
            //waitingRemoved
            foreach (HeadModel contact in cachedContacts)
            {
                // Each cached buddy scans the whole member array, comparing buid with KeyID.
                if (members.Where(x => x.Value<string>("buid") == contact.KeyID).Count() <= 0)
                {
                    RemoveBuddy(contact.KeyID);
                }
            }

            members.ToList().ForEach((JToken member) =>
            {
                string buid = member.Value<string>("buid");
                if (Utils.IsGroupBuid(buid))
                {
                    bool create;
                    GroupModel cModel = ContactHashPool.PullModel<GroupModel>(buid, out create);
                    JsonConvert.PopulateObject(member.ToObject<JObject>().ToString(), cModel);
                    // A group that is already a buddy is only updated in the pool here and is not
                    // written to the database.
                    if (!cModel.IsBuddy)
                    {
                        InternalMakeBuddy(cModel, create);
                    }
                }
                else
                {
                    bool create;
                    UserModel cModel = ContactHashPool.PullModel<UserModel>(buid, out create);
                    JsonConvert.PopulateObject(member.ToObject<JObject>().ToString(), cModel);
                    if (!cModel.IsBuddy)
                    {
                        // InternalMakeBuddy stores the contact, clears the contacts hash and
                        // publishes BuddyAdded for each newly made buddy.
                        InternalMakeBuddy(cModel, create);
                    }
                    else if (create)
                    {
                        //! 当前好友信息不在历史记录中
                        UpdateContact(cModel, true);
                    }
                }
            });

            // This result goes to the caller's action type, separate from the GetContactsIds event
            // that UpdateBuddys publishes afterwards.
            TaskResult tr = new TaskResult();
            tr.ResultType = TaskResultTypes.Data;
            tr.PullValid = true;
            List<HeadModel> tempModels = ContactHashPool.GetAllHeadModels().Where(v => v.IsBuddy).ToList();
            tr.Data = tempModels;
            Market.Instance.OnReceivedData(actionType, tr);
            SyncAllChanges(tempModels);
        }

        /// <summary>
        /// Runs in the background. It encodes KeyID, Alias, Icon and IsMuted for each buddy with
        /// HashUtil.EncodeContacts and sends that with the current contacts version. For each entry
        /// in the reply that is not marked "removed", the version is raised and the entry's note
        /// becomes the contact's remark.
        /// </summary>
        void SyncAllChanges(List<HeadModel> models)
        {
            Async(() =>
            {
                // Any value below -1 means the version has not been loaded. ReadContactsVersion
                // returns -1 or more, so it is read from the database at most once per session
                // value.
                if (ZALDATO.Instance.User.ContactsVersion < -1)
                {
                    ZALDATO.Instance.User.ContactsVersion = ReadContactsVersion();
                }
                List<Dictionary<string, string>> values = new List<Dictionary<string, string>>();
                for (int i = 0; i < models.Count; i++)
                {
                    Dictionary<string, string> item = new Dictionary<string, string>
                    {
                        {"KeyID",models[i].KeyID },
                        {"Alias",models[i].Alias },
                        {"Icon",models[i].Icon },
                        {"IsMuted",models[i].IsMuted?"true":"false" }
                    };
                    values.Add(item);
                }
                // The dictionary keys and the "true"/"false" strings are part of what gets
                // encoded, so changing them changes the payload.
                string str = HashUtil.EncodeContacts(values);
                Action<JToken> callback = (response) =>
                {
                    JObject jObj = response as JObject;
                    if (jObj != null)
                    {
                        string status = jObj.Value<string>("status");
                        if (status == "success")
                        {
                            JObject jResult = jObj.Value<JObject>("result");
                            if (jResult != null)
                            {
                                JArray buddies = jResult.Value<JArray>("buddy");
                                if (buddies != null && buddies.Count > 0)
                                {
                                    foreach (JToken item in buddies)
                                    {
                                        string type = item.Value<string>("type");
                                        if (string.IsNullOrEmpty(type) || type != "removed")
                                        {
                                            string id = item.Value<string>("id");
                                            JObject info = item.Value<JObject>("info");
                                            long ver = item.Value<long>("version");
                                            // The in-memory version only grows: a reply with
                                            // versions 7 and then 4 leaves it at 7.
                                            ZALDATO.Instance.User.ContactsVersion = ver > ZALDATO.Instance.User.ContactsVersion ? ver : ZALDATO.Instance.User.ContactsVersion;
                                            SaveContactsVersion(ver);
                                            string note = info.Value<string>("note");
                                            UpdateNoteData(id, note);
                                        }
                                    }
                                }
                            }
                        }
                    }
                };
                NetMarket.Instance.Work(NetActionTypes.SyncBuddyList, new ActionParamer { Str0 = str, TimeStamp0 = ZALDATO.Instance.User.ContactsVersion, SuccessCallback = callback });
            });
        }

        /// <summary>
        /// Group ids are ignored. For a cached user the remark is replaced only when it differs,
        /// and null and empty count as the same. For example, Remark null with note "" returns,
        /// while Remark "a" with note null clears it and saves. A user new to the pool is loaded
        /// from the database, given the note, pushed into the pool and saved. If there is no
        /// database row the note is dropped, and the blank entry created by PullModel stays in the
        /// pool.
        /// </summary>
        internal void UpdateNoteData(string buid,string note)
        {
            if (!Utils.IsGroupBuid(buid))
            {
                bool isNew;
                UserModel target = ContactHashPool.PullModel<UserModel>(buid, out isNew);
                if (!isNew)
                {
                    if (string.IsNullOrEmpty(target.Remark) && string.IsNullOrEmpty(note))
                    {
                        //nothing to do
                        return;
                    }
                    else if (target.Remark != note)
                    {
                        target.Remark = note;
                        ForDBTask.Instance.DBUpdateByModel(new ActionParamer { Target = target });
                    }
                }
                else
                {
                    TaskResult tr = DBMarket.Instance.Execute(DBActionTypes.GetByKeyID, new ActionParamer { Str0 = typeof(UserModel).ToString(), Str1 = buid });
                    if (tr.ResultType == TaskResultTypes.Success)
                    {
                        UserModel temp = tr.Data as UserModel;
                        if (temp != null)
                        {
                            temp.Remark = note;
                            ContactHashPool.PushModel(temp);
                            ForDBTask.Instance.DBUpdateByModel(new ActionParamer { Target = temp });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The version is stored under "ContactsVersion" as a decimal string. Any exception is
        /// swallowed, which leaves the in-memory value ahead of the stored one.
        /// </summary>
        internal void SaveContactsVersion(long version)
        {
            try
            {
                DBMarket.Instance.Execute(DBActionTypes.WriteVersion, new ActionParamer { Str0 = "ContactsVersion", Str1 = version.ToString() });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Only contacts already in the pool are affected; an unknown buid does nothing. Clearing
        /// the hash makes the next buddy sync send none.
        /// </summary>
        private void RemoveBuddy(string buid)
        {
            HeadModel target = ContactHashPool.GetModel<HeadModel>(buid);
            if (target != null)
            {
                ZALDATO.Instance.User.ContactsHash = null;
                target.IsBuddy = false;
                UpdateContact(target);

                var tr = new TaskResult { ResultType = TaskResultTypes.Data, Data = target };
                Market.Instance.OnReceivedData(ActionTypes.BuddyRemove, tr);
            }
        }

        /// <summary>
        /// Writes the contact as new or existing according to isNew, then clears the hash and
        /// publishes BuddyAdded.
        /// </summary>
        private void InternalMakeBuddy(HeadModel contact, bool isNew)
        {
            contact.IsBuddy = true;
            UpdateContact(contact, isNew);
            ZALDATO.Instance.User.ContactsHash = null;
            var tr = new TaskResult { ResultType = TaskResultTypes.Data, Data = contact };
            Market.Instance.OnReceivedData(ActionTypes.BuddyAdded, tr);
        }
        #endregion
        #region Chaters

        /// <summary>
        /// Only a ChaterModel Target is used. Its ChatType is forced to Myself, and the pooled
        /// instance returned by PushModel is the result. A null or other Target returns null.
        /// </summary>
        private object AddStoryEnter(ActionParamer para)
        {
            ChaterModel model = null;
            if (para.Target == null)
            {
                return model;
            }
            if (para.Target is ChaterModel)
            {
                ChaterModel chater = para.Target as ChaterModel;
                chater.ChatType = ChatTypes.Myself;
                model = ChaterHashPool.PushModel(chater);
            }
            return model;
        }

        /// <summary>
        /// BoolValue0 false loads chats from the database and attaches their targets, dropping
        /// person and group chats whose target cannot be found. It then loads their last messages
        /// and publishes at most 100 visible chats. BoolValue0 true asks the server for changes
        /// since ChatsVersion and handles them in UpdateChaters.
        /// </summary>
        private object GetChaters(ActionParamer para)
        {
            if (!para.BoolValue0)
            {
                LogHelper.Info("----start get local chaters----", "GetChaters");
                TaskResult tr = DBMarket.Instance.Execute(ActionTypes.GetChaters, para);
                // When the database result is not Data, or its Data is not an IList<ChaterModel>,
                // it is published unchanged.
                if (tr.ResultType == TaskResultTypes.Data)
                {
                    var list = tr.Data as IList<ChaterModel>;
                    if (list != null)
                    {
                        LogHelper.Info($"----get local chater end,count={list.Count}----", "GetChaters");

                        UpdateHasDatas(list);

                        UpdateLastMsg(list);

                        // Only chats shown in the list count, newest LastMessageTime first. With
                        // 150 visible chats the newest 100 are published, while GetIDs has already
                        // pushed all of them into the pool.
                        tr.Data = list.Where(v => v.ShowInChatsList).OrderByDescending(v => v.LastMessageTime).Take(100).ToList();
                    }
                }
                Market.Instance.OnReceivedData(ActionTypes.GetChaters, tr);
            }
            else
            {
                LogHelper.Info("----start get net chaters----", "GetChaters");
                para.SuccessCallback = (response) =>
                {
                    JObject jObj = (JObject)response;
                    UpdateChaters(jObj);
                };
                // Same lazy-load rule as the contacts version: any value below -1 triggers one
                // read from the database.
                if (ZALDATO.Instance.User.ChatsVersion < -1)
                {
                    ZALDATO.Instance.User.ChatsVersion = ReadChatsVersion();
                }
                para.TimeStamp0 = ZALDATO.Instance.User.ChatsVersion;
                NetMarket.Instance.Work(NetActionTypes.RefreshChatList, para);
            }

            return null;
        }

        /// <summary>
        /// Chats with an empty Key_LastMsg are left as they are. A key that is not found locally
        /// starts an async fetch from the network, so LastMsg may still be null when the list is
        /// published.
        /// </summary>
        private void UpdateLastMsg(IList<ChaterModel> chaters)
        {
            foreach (ChaterModel item in chaters)
            {
                if (!string.IsNullOrEmpty(item.Key_LastMsg))
                {
                    item.LastMsg = ForMessagesTask.Instance.GetLocalMessage(item.Key_LastMsg);
                    if (item.LastMsg == null)
                    {
                        UpdateLastMsgByNet(item);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null straight away. The fetched message is attached later in the callback, and
        /// the chat row is then updated through DBMarket.
        /// </summary>
        private object UpdateLastMsgByNet(ChaterModel chater)
        {
            ForMessagesTask.Instance.GetLastMsgFromNet(chater.KeyID,
                (MessageModel msg) =>
                {
                    chater.LastMsg = msg;
                    DBMarket.Instance.Execute(DBActionTypes.Update, new ActionParamer { Target = chater });
                });
            return null;
        }

        /// <summary>
        /// Resolves chat targets in two passes. GetIDs swaps each entry for its pooled instance,
        /// takes targets already in the contact pool and collects the missing person and group ids.
        /// One database query per kind then fetches those rows, and each row is matched to its chat
        /// and pushed into the contact pool. Person or group chats with no match are removed from
        /// the list. File-helper chats always get a pooled model. Other chat types keep a null
        /// target and stay in the list.
        /// </summary>
        private void UpdateHasDatas(IList<ChaterModel> chaters)
        {
            if (chaters.Count == 0) return;
            string personIDs = string.Empty;
            string groupIDs = string.Empty;
            GetIDs(chaters, ref personIDs, ref groupIDs);
            List<UserModel> persons = new List<UserModel>();
            List<GroupModel> groups = new List<GroupModel>();
            if (!string.IsNullOrEmpty(personIDs))
            {
                // Drops the leading comma: ",'a','b'" becomes "'a','b'".
                personIDs = personIDs.Substring(1);
                persons = DBMarket.Instance.Execute(ActionTypes.GetPersonModels, new ActionParamer { Str0 = personIDs }).Data as List<UserModel>;
            }
            if (!string.IsNullOrEmpty(groupIDs))
            {
                groupIDs = groupIDs.Substring(1);
                groups = DBMarket.Instance.Execute(ActionTypes.GetGroupModels, new ActionParamer { Str0 = groupIDs }).Data as List<GroupModel>;
            }
            List<ChaterModel> withoutTarget = new List<ChaterModel>();
            foreach (var item in chaters)
            {
                if (item.ChatTarget == null)
                {
                    switch (item.ChatType)
                    {
                        case ChatTypes.Person_Chat:
                            #region  Person
                            {
                                UserModel person = persons.FirstOrDefault(p => item.KeyID.Equals(p.KeyID));

                                if (person == null)
                                {
                                    withoutTarget.Add(item);
                                    break;
                                }
                                // A matched row is removed so later chats search a shorter list
                                // and each row is attached only once.
                                persons.Remove(person);
                                // The instance returned by PushModel is the one attached, so the
                                // chat shares the pooled contact.
                                person = ContactHashPool.PushModel(person);
                                item.ChatTarget = person;
                                break;
                            }
                        #endregion
                        case ChatTypes.Group_Chat:
                            #region  Group
                            {
                                GroupModel group = groups.FirstOrDefault(p => item.KeyID.Equals(p.KeyID));
                                if (group == null)
                                {
                                    withoutTarget.Add(item);
                                    break;
                                }
                                groups.Remove(group);
                                group = ContactHashPool.PushModel(group);
                                item.ChatTarget = group;
                                break;
                            }
                        #endregion
                        case ChatTypes.FileHelper_Chat:
                            #region  FileHelper
                            {
                                bool create;
                                // create is not checked, so a file-helper chat always gets a
                                // target, new or pooled.
                                FileHelperModel model = ContactHashPool.PullModel<FileHelperModel>(item.KeyID, out create);
                                item.ChatTarget = model;
                                break;
                            }
                        #endregion
                        default:
                            break;
                    }
                }
            }
            //! 过滤没有ChatTarget的无效项
            withoutTarget.ForEach(x => chaters.Remove(x));
        }

        /// <summary>
        /// Changes datas in place by replacing each entry with the pool's instance. Only person and
        /// group chats still without a target contribute ids. Each id is wrapped in single quotes
        /// with inner quotes doubled, and each is preceded by a comma; for example, o'k becomes
        /// ,'o''k'.
        /// </summary>
        private void GetIDs(IList<ChaterModel> datas, ref string personIds, ref string groupIds)
        {
            StringBuilder stringPersons = new StringBuilder();
            StringBuilder stringGroups = new StringBuilder();
            for (int i = 0; i < datas.Count; i++)
            {
                ChaterModel cModel = datas[i];
                datas[i] = ChaterHashPool.PushModel(cModel);
                string keyId = datas[i].KeyID;
                if (datas[i].ChatTarget == null)
                {
                    datas[i].ChatTarget = ContactHashPool.GetModel<HeadModel>(keyId);
                    if (datas[i].ChatTarget == null)
                    {
                        string quotedId = keyId == null ? keyId : keyId.Replace("'", "''");
                        if (datas[i].ChatType == ChatTypes.Person_Chat)
                        {
                            stringPersons.Append(",'" + quotedId + "'");
                        }
                        else if (datas[i].ChatType == ChatTypes.Group_Chat)
                            stringGroups.Append(",'" + quotedId + "'");
                    }
                }
            }
            personIds = stringPersons.ToString();
            groupIds = stringGroups.ToString();
        }

        /// <summary>
        /// Applies the server's chat changes. "update" items make a chat visible, create or fill
        /// its target from buddy_info, and reconcile its last message. "delete" items hide chats
        /// already in the pool. Changes are written in batches, the updated chats are published
        /// with Flag 1, and the stored version advances only when it grew. The unread cache and
        /// topped chats are refreshed whatever the status was.
        /// </summary>
        private void UpdateChaters(JObject jObj)
        {
            if (jObj.Value<string>("status") == "success")
            {
                List<ChaterModel> updateDatas = new List<ChaterModel>();
                List<ChaterModel> deleteDatas = new List<ChaterModel>();

                List<UserModel> updatePersons = new List<UserModel>();
                List<GroupModel> updateGroups = new List<GroupModel>();

                List<MessageModel> updateMessages = new List<MessageModel>();

                JArray jResult = jObj.Value<JArray>("result");

                // newVersion tracks the largest change_ts seen. For example, ChatsVersion 100 with
                // items 120 and 110 ends at 120, which is then saved.
                long newVersion = ZALDATO.Instance.User.ChatsVersion;

                foreach (JObject item in jResult.Children<JObject>())
                {
                    string type = item.Value<string>("type");

                    long thisVersion = item.Value<long>("change_ts");
                    if (thisVersion > newVersion)
                    {
                        newVersion = thisVersion;
                    }

                    if (type == "update")
                    {
                        string buid = item.Value<string>("buid");
                        // Can be null when the item carries no usable last message; that case is
                        // fetched from the network below.
                        MessageModel msg = ForMessagesTask.Instance.GetLastMessage(item);

                        bool create;
                        ChaterModel cModel = ChaterHashPool.PullModel(buid, out create);
                        cModel.ShowInChatsList = true;

                        if (cModel.ChatTarget == null)
                        {
                            // A missing buddy_info is only logged. The chat is still shown and
                            // saved, with its target left null.
                            JObject jInfo = item.Value<JObject>("buddy_info");
                            if (jInfo == null)
                            {
                                LogHelper.Error($"[UpdateChaters Error]:buid={buid},buddy_info is null");
                            }
                            else if (Utils.IsGroupBuid(buid))
                            {
                                GroupModel gModel = ContactHashPool.PullModel<GroupModel>(buid, out create);
                                JsonConvert.PopulateObject(jInfo.ToString(), gModel);
                                cModel.UpdateChatTarget(gModel);
                                updateGroups.Add(gModel);
                            }
                            else
                            {
                                UserModel uModel = ContactHashPool.PullModel<UserModel>(buid, out create);
                                JsonConvert.PopulateObject(jInfo.ToString(), uModel);
                                cModel.UpdateChatTarget(uModel);
                                updatePersons.Add(uModel);
                            }
                        }
                        else
                        {
                            JObject jInfo = item.Value<JObject>("buddy_info");
                            if (jInfo == null)
                            {
                                LogHelper.Error($"[UpdateChaters Error]:buid={buid},buddy_info is null");
                            }
                            else
                            {
                                // For a chat that already has a target, only a GroupModel or
                                // UserModel target is refreshed; any other target type keeps its
                                // data.
                                GroupModel gModel = cModel.ChatTarget as GroupModel;
                                if (gModel != null)
                                {
                                    JsonConvert.PopulateObject(jInfo.ToString(), gModel);
                                    updateGroups.Add(gModel);
                                }
                                else
                                {
                                    UserModel uModel = cModel.ChatTarget as UserModel;
                                    if (uModel != null)
                                    {
                                        JsonConvert.PopulateObject(jInfo.ToString(), uModel);
                                        updatePersons.Add(uModel);
                                    }
                                }
                            }
                        }
                        // If the server has no last message, it is fetched from the network.
                        if (msg == null)
                        {
                            UpdateLastMsgByNet(cModel);
                        }
                        else if (msg.SysDeleteMessage)
                        {
                            if (cModel.LastMsg == null)
                            {
                                UpdateLastMsgByNet(cModel);
                            }
                            else
                            {
                                var edata = msg.Edata.Value<JObject>("imdata");
                                long ts = edata == null ? 0 : edata.Value<long>("delete_im_ts");
                                if (cModel.LastMsg.TimestampNano == ts)
                                {
                                    cModel.LastMsg.MessageDeleted = true;
                                }
                            }
                        }
                        else
                        {
                            //目前还存在单聊LastMsg为null的情况
                            if (cModel.LastMsg == null || msg == null || cModel.LastMsg.SentTimestamp < msg.SentTimestamp)
                            {
                                cModel.LastMsg = msg;
                                if (msg != null)
                                {
                                    updateMessages.Add(msg);
                                }
                            }
                        }

                        updateDatas.Add(cModel);
                    }
                    else if (type == "delete")
                    {
                        // Deleted chats are hidden and written with the others below.
                        ChaterModel cModel = ChaterHashPool.GetModel(item.Value<string>("buid"));
                        // A delete for a chat not in the pool is ignored.
                        if (cModel != null)
                        {
                            cModel.ShowInChatsList = false;
                            deleteDatas.Add(cModel);
                        }
                    }
                }
                if (updateDatas.Count > 0)
                {
                    // Updated chats use AddOrReplace because they may be new, while deleted chats
                    // already exist and only need Update.
                    DBMarket.Instance.Execute(DBActionTypes.AddOrReplace, new ActionParamer { Models = updateDatas });
                }

                if (deleteDatas.Count > 0)
                {
                    DBMarket.Instance.Execute(DBActionTypes.Update, new ActionParamer { Models = deleteDatas });
                }

                if (updateGroups.Count > 0)
                {
                    DBMarket.Instance.Execute(DBActionTypes.AddOrReplace, new ActionParamer { Models = updateGroups });
                }

                if (updatePersons.Count > 0)
                {
                    DBMarket.Instance.Execute(DBActionTypes.AddOrReplace, new ActionParamer { Models = updatePersons });
                }

                if (updateMessages.Count > 0)
                {
                    DBMarket.Instance.Execute(DBActionTypes.AddOrReplace, new ActionParamer { Models = updateMessages });
                }

                TaskResult tr = new TaskResult();
                tr.ResultType = TaskResultTypes.Data;
                tr.Data = updateDatas;
                tr.Flag = 1;
                LogHelper.Info($"----get net chaters end,update count={updateDatas.Count},delete count={deleteDatas.Count}----", "UpdateChaters");

                Market.Instance.OnReceivedData(ActionTypes.GetChaters, tr);

                // The version is never lowered, and it is persisted only when at least one item
                // was newer.
                if (newVersion > ZALDATO.Instance.User.ChatsVersion)
                {
                    ZALDATO.Instance.User.ChatsVersion = newVersion;
                    SaveChatsVersion(newVersion);
                }
            }
            // Runs even when the status was not success.
            ForMessagesTask.Instance.HandleUnreadMessageCache();

            //处理置顶
            ActionParamer para = default(ActionParamer);
            GetToppedChats(para);
        }

        /// <summary>
        /// Groups and the file helper are always pulled into the pool and created if missing,
        /// whatever notCreate says. For users, notCreate true checks the pool and then the database
        /// and may return null. notCreate false always returns a user, backed by its database row
        /// when one exists.
        /// </summary>
        internal HeadModel GetHeadModelById(string buid, bool notCreate = false)
        {
            bool isNew;
            if (Utils.IsGroupBuid(buid))
            {
                return ContactHashPool.PullModel<GroupModel>(buid, out isNew);
            }
            else
            {
                // The file helper id always maps to a FileHelperModel.
                if (buid.Equals(FileHelperModel.FileHelperKeyId))
                {
                    return ContactHashPool.PullModel<FileHelperModel>(buid, out isNew);
                }
                else
                {
                    if (notCreate)
                    {
                        return GetUserModelById(buid);
                    }
                    else
                    {
                        return GetUserModelById(buid, out isNew);
                    }
                }
            }
        }

        /// <summary>
        /// Never creates a blank model. An empty id returns null. A group id is reported to
        /// AppCenter through TrackError and also returns null. A pool miss falls back to the
        /// database, and a row found there is pushed into the pool.
        /// </summary>
        internal UserModel GetUserModelById(string buid)
        {
            if (string.IsNullOrEmpty(buid)) return null;
            if (Utils.IsGroupBuid(buid))
            {
                BasicServiceBase<AppCenterHelper>.Instance.TrackError(new Exception("[GetUserModelById error]:" + buid), null);
                return null;
            }
            UserModel model = ContactHashPool.GetModel<UserModel>(buid);
            if (model == null)
            {
                TaskResult tr = DBMarket.Instance.Execute(DBActionTypes.GetByKeyID, new ActionParamer { Str0 = typeof(UserModel).ToString(), Str1 = buid });
                if (tr.ResultType == TaskResultTypes.Success)
                {
                    UserModel temp = tr.Data as UserModel;
                    if (temp != null)
                    {
                        ContactHashPool.PushModel(temp);
                        return temp;
                    }
                }
            }
            return model;
        }

        /// <summary>
        /// create is true only when the pool had to make a blank model and the database had no row.
        /// When a row exists it is pushed into the pool and returned instead of the blank, with
        /// create reset to false.
        /// </summary>
        internal UserModel GetUserModelById(string buid, out bool create)
        {
            create = false;
            if (string.IsNullOrEmpty(buid)) return null;
            if (Utils.IsGroupBuid(buid))
            {
                BasicServiceBase<AppCenterHelper>.Instance.TrackError(new Exception("[GetUserModelById error]:" + buid), null);
                return null;
            }
            UserModel model = ContactHashPool.PullModel<UserModel>(buid, out create);
            if (create)
            {
                TaskResult tr = DBMarket.Instance.Execute(DBActionTypes.GetByKeyID, new ActionParamer { Str0 = typeof(UserModel).ToString(), Str1 = buid });
                if (tr.ResultType == TaskResultTypes.Success)
                {
                    UserModel temp = tr.Data as UserModel;
                    if (temp != null)
                    {
                        ContactHashPool.PushModel(temp);
                        create = false;
                        return temp;
                    }
                }
            }
            return model;
        }

        /// <summary>
        /// Always returns a chat, creating a pool entry if needed. A missing target is chosen by id
        /// kind: group, file helper, the default story model, or otherwise a pooled user. With
        /// addToDb, a chat with no message time gets the current nanosecond timestamp, is made
        /// visible and is written with AddOrReplace.
        /// </summary>
        internal object GetChaterById(string buid, bool addToDb)
        {
            bool create;
            ChaterModel chater = ChaterHashPool.PullModel(buid, out create);
            if (chater.ChatTarget == null)
            {
                if (Utils.IsGroupBuid(buid))
                {
                    chater.ChatTarget = ContactHashPool.PullModel<GroupModel>(buid, out create);
                }
                else
                {
                    if (buid.Equals(FileHelperModel.FileHelperKeyId))
                    {
                        chater.ChatTarget = ContactHashPool.PullModel<FileHelperModel>(buid, out create);
                    }
                    else if (buid.Equals(StoryModel.StoryKeyId))
                    {
                        chater.ChatTarget = StoryModel.GetDefalutStoryModel();
                    }
                    else
                    {
                        // The create flag is reused and overwritten here; the method's result does
                        // not depend on it.
                        chater.ChatTarget = ContactHashPool.PullModel<UserModel>(buid, out create);

                    }
                }

            }

            if (addToDb)
            {
                if (chater.LastMessageTime <= 0)
                {
                    chater.LastMessageTime = TimeHelper.GetTimeStampNano();
                }
                chater.ShowInChatsList = true;
                DBMarket.Instance.Execute(DBActionTypes.AddOrReplace, new ActionParamer { Target = chater });
            }
            return chater;
        }

        void UpdateContact(HeadModel model, bool isNew = false)
        {
            // Only UserModel and GroupModel are written; any other HeadModel, such as the file
            // helper, is left unsaved. For groups isNew is ignored and the row is always updated.
            UserModel user = model as UserModel;
            if (user != null)
            {
                // For new users the stored remark is kept and the row updated, else a new row is
                // added; existing users are updated as they are.
                if (isNew)
                {
                    TaskResult tr = DBMarket.Instance.Execute(DBActionTypes.GetByKeyID, new ActionParamer { Str0 = typeof(UserModel).ToString(), Str1 = user.KeyID });
                    if (tr.ResultType == TaskResultTypes.Success)
                    {
                        UserModel temp = tr.Data as UserModel;
                        if (temp != null)
                        {
                            user.Remark = temp.Remark;
                            ForDBTask.Instance.DBUpdateByModel(new ActionParamer { Target = user });
                            return;
                        }
                    }
                    ForDBTask.Instance.DBAddByModel(new ActionParamer { Target = user });

                }
                else
                {
                    ForDBTask.Instance.DBUpdateByModel(new ActionParamer { Target = user });
                }
            }
            else
            {
                GroupModel group = model as GroupModel;
                if (group != null)
                {
                    ForDBTask.Instance.DBUpdateByModel(new ActionParamer { Target = group });
                }
            }
        }

        /// <summary>
        /// models is the complete blocked list from the server. For example, cached blocked {A, B}
        /// with a server list [B, C] unblocks A, and B and C are then written as blocked. Persons
        /// and groups are written as two separate batches.
        /// </summary>
        void UpdateContacts(List<HeadModel> models)
        {
            List<UserModel> persons = new List<UserModel>();
            List<GroupModel> groups = new List<GroupModel>();
            var localBlockeds = ContactHashPool.GetAllHeadModels().Where(x => x.IsBlocked).ToList();
            for (int i = 0; i < localBlockeds.Count; i++)
            {
                // Compares by KeyID, so a different instance with the same id counts as still
                // blocked.
                if (models.FirstOrDefault(v => v.KeyID.Equals(localBlockeds[i].KeyID)) == null)
                {
                    localBlockeds[i].IsBlocked = false;
                    UserModel tempUserModel = localBlockeds[i] as UserModel;
                    if (tempUserModel != null)
                    {
                        persons.Add(tempUserModel);
                    }
                    else
                    {
                        GroupModel tempGroupModel = localBlockeds[i] as GroupModel;
                        if (tempGroupModel != null)
                        {
                            groups.Add(tempGroupModel);
                        }
                    }
                }
            }
            foreach (var item in models)
            {
                UserModel tempUserModel = item as UserModel;
                if (tempUserModel != null)
                {
                    persons.Add(tempUserModel);
                }
                else
                {
                    GroupModel tempGroupModel = item as GroupModel;
                    if (tempGroupModel != null)
                    {
                        groups.Add(tempGroupModel);
                    }
                }
            }
            if (persons.Count > 0)
            {
                ForDBTask.Instance.DBUpdateByModel(new ActionParamer { Models = persons });
            }
            if (groups.Count > 0)
            {
                ForDBTask.Instance.DBUpdateByModel(new ActionParamer { Models = groups });
            }
        }

        /// <summary>
        /// Filters the pool on IsGroup and casts each match to GroupModel.
        /// </summary>
        internal List<GroupModel> GetAllGroups()
        {
            return ContactHashPool.GetAllHeadModels().Where(v => v.IsGroup).Cast<GroupModel>().ToList();
        }

        /// <summary>
        /// Invalidates the synced member list of every GroupModel in the contact pool; other
        /// contact types are skipped.
        /// </summary>
        internal void ResettedGroup()
        {
            foreach (var item in ContactHashPool.GetAllHeadModels())
            {
                GroupModel group = item as GroupModel;
                if (group != null)
                    group.InvalidateSyncedGroupMembers();
            }
        }

        /// <summary>
        /// Changes only the cached chat and writes nothing to the database; an id not in the pool
        /// does nothing.
        /// </summary>
        internal void HandleHideChat(string buid)
        {
            ChaterModel chater = ChaterHashPool.GetModel(buid);
            if (chater != null)
            {
                chater.IsTopMost = false;
                chater.ShowInChatsList = false;
            }
        }

        /// <summary>
        /// Pinning applies only if ts is not older than TopMostTs, while unpinning applies whatever
        /// ts says. For example, with TopMostTs 500, a pin at 400 is ignored and a pin at 600 sets
        /// 600. Only chats that were already in the pool are written; a chat created by this call
        /// stays in memory only.
        /// </summary>
        internal void HandleChatTop(string buid, bool isTop, long ts)
        {
            bool create;
            ChaterModel chater = ChaterHashPool.PullModel(buid, out create);
            if (isTop)
            {
                if (chater.TopMostTs <= ts)
                {
                    chater.TopMostTs = ts;
                    chater.IsTopMost = isTop;
                }
            }
            else
            {
                chater.IsTopMost = isTop;
            }
            if (!create)
            {
                ForDBTask.Instance.DBUpdateByModel(new ActionParamer { Target = chater });
            }

        }

        /// <summary>
        /// Stores the version under "ChatsVersion" as a decimal string, swallowing any exception
        /// just like SaveContactsVersion.
        /// </summary>
        internal void SaveChatsVersion(long version)
        {
            try
            {
                DBMarket.Instance.Execute(DBActionTypes.WriteVersion, new ActionParamer { Str0 = "ChatsVersion", Str1 = version.ToString() });
            }
            catch (Exception)
            {
            }
        }

        internal long ReadChatsVersion()
        {
            // GetChaters calls this only while the in-memory version is below -1, so each session
            // value is read from the database at most once.
            return ReadVersion("ChatsVersion");
        }

        internal long ReadContactsVersion()
        {
            // SyncAllChanges calls this under the same below -1 rule used for the chat version.
            return ReadVersion("ContactsVersion");
        }

        /// <summary>
        /// A version never stored reads as -1.
        /// </summary>
        private long ReadVersion(string name)
        {
            TaskResult tr = DBMarket.Instance.Execute(DBActionTypes.ReadVersion, new ActionParamer { Str0 = name });
            long version;
            // Data must be a string holding a long; for example, "123" gives 123, while "abc" or a
            // failed read gives -1.
            return tr.ResultType == TaskResultTypes.Success && long.TryParse(tr.Data as string, out version) ? version : -1;
        }
        #endregion
    }
}
