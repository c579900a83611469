/*
 * Handles story actions and server story events, keeping the local story table in step with the
 * server. Action requests enter through StartTask, which passes each one to a handler. The handler
 * either sends a network request through NetMarket or starts a background sync. Network replies
 * come back through success callbacks. These turn JSON into Story models, copy viewed flags from
 * the database, write the models through ForDBTask, and report a TaskResult through
 * Market.OnReceivedData. Server messages enter through ReceiveStoryMessage and take the same
 * parse, merge and store path without a request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Zaldato.ChannelNetwork;
using Zaldato.CommonLog;
using Zaldato.DataCommon;
using Zaldato.DataCore.Internal;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Structs;
using Zaldato.DB;
using Zaldato.DB.Common;
using Newtonsoft.Json.Linq;

namespace Zaldato.DataCore.Tasks
{
    internal sealed class ForStoryTask : BaseTask
    {
        /// <summary>
        /// Set by the constructor, so Instance stays null until one ForStoryTask is built and then
        /// points to the most recently built one.
        /// </summary>
        private static ForStoryTask _instance;

        public static ForStoryTask Instance => _instance;

        public ForStoryTask()
        {
            _instance = this;
        }

        protected override List<ActionTypes> RegisterTaskType()
        {
            return new List<ActionTypes>
            {
                ActionTypes.SyncStories,
                ActionTypes.ViewStory,
                ActionTypes.GetViewers,
                ActionTypes.DeleteStory,
                ActionTypes.LikeStory,
                ActionTypes.CommentStory
            };
        }

        /// <summary>
        /// Every handled type returns null and delivers its outcome later through callbacks or
        /// Market. Unregistered types get UndoInfo.
        /// </summary>
        protected internal override object StartTask(ActionTypes actionType, ActionParamer para)
        {
            switch (actionType)
            {
                case ActionTypes.SyncStories: return SyncStories(actionType, para);
                case ActionTypes.ViewStory: return ViewStory(actionType, para);
                case ActionTypes.GetViewers: return GetViewers(actionType, para);
                case ActionTypes.DeleteStory: return DeleteStory(actionType, para);
                case ActionTypes.LikeStory: return LikeStory(actionType, para);
                case ActionTypes.CommentStory: return CommentStory(actionType, para);
                default: return UndoInfo;
            }
        }

        /// <summary>
        /// Reuses the caller's parameter object and fills only Str1 and Str2 from the story, so
        /// Str0 keeps whatever the caller set. Targets that are not a Story are ignored silently.
        /// </summary>
        private object CommentStory(ActionTypes actionType, ActionParamer para)
        {
            if (para.Target is Story story)
            {
                para.Str1 = story.Buid;
                para.Str2 = story.ObjectId;
                NetMarket.Instance.Work(NetActionTypes.CommentStory, para);
            }

            return null;
        }

        private object LikeStory(ActionTypes actionType, ActionParamer para)
        {
            if (para.Target is Story story)
            {
                // A new parameter object is built here, so nothing else on the caller's para
                // reaches the like request.
                NetMarket.Instance.Work(NetActionTypes.LikeStory,
                    new ActionParamer() {Str0 = story.Buid, Str1 = story.ObjectId});
            }

            return null;
        }


        private object DeleteStory(ActionTypes actionType, ActionParamer para)
        {
            var target = para.Target;
            if (target is Story story)
            {
                // The result is reported only from the success callback. A failed delete reports
                // nothing through Market.
                Action<JToken> successCallback = (response) =>
                {
                    var result = new TaskResult()
                    {
                        ResultType = TaskResultTypes.Success,
                        Model = story
                    };
                    Market.Instance.OnReceivedData(actionType, result);
                };
                // The delete request carries only the story's ObjectId, not its Buid.
                NetMarket.Instance.Work(NetActionTypes.DeleteStory,
                    new ActionParamer {Str0 = story.ObjectId, SuccessCallback = successCallback});
            }
            return null;
        }

        private object GetViewers(ActionTypes actionType, ActionParamer para)
        {
            NetMarket.Instance.Work(NetActionTypes.GetViewers, para);
            return null;
        }

        /// <summary>
        /// The caller's para is reused for both the network request and the later database update,
        /// which is why its fields are reset inside the callback.
        /// </summary>
        private object ViewStory(ActionTypes actionType, ActionParamer para)
        {
            var target = para.Target;
            if (target is Story story)
            {
                //1. Request Story
                para.Str0 = story.Buid;
                para.Str1 = story.ObjectId;

                // Runs only when the server accepts the view. The local IsViewed flag and the
                // stored row change only then, and Str0/Str1 are cleared so the database update
                // works from Target alone.
                Action<JToken> successCallback = (response) =>
                {
                    story.IsViewed = true;
                    para.Str0 = string.Empty;
                    para.Str1 = string.Empty;
                    para.Target = story;
                    ForDBTask.Instance.DBUpdateByModel(para); //2. Update Local Story
                };
                para.SuccessCallback = successCallback;
                NetMarket.Instance.Work(NetActionTypes.ViewStory, para);

                // The monitor event is logged straight away, before the network reply arrives, so
                // it is recorded even if the view request later fails.
                Market.Instance.Monitor(LogTypes.ZensalioEventLog,
                    new ActionParamer() {Str0 = "stories", Str1 = "viewed_story"});
            }
            return null;
        }

        private object SyncStories(ActionTypes actionType, ActionParamer para)
        {
            // The whole sync runs through Async, so SyncStories returns null at once and every
            // answer arrives through Market.OnReceivedData.
            Async(() =>
            {
                // Starts as PullValid so the catch block can reuse it. Only the stories reply in
                // GetNetStories is a Success.
                var result = new TaskResult() {ResultType = TaskResultTypes.PullValid};
                try
                {
                    // When BoolValue0 is false, a PullValid answer is sent first. If PullValid is
                    // true, the network fetch is skipped. It is true when the user is not Online
                    // or when BoolValue1 is set.
                    if (!para.BoolValue0)
                    {
                        var pullValid = false;
                        if (ZALDATO.Instance.User.State != (int)UserState.Online)
                        {
                            pullValid = true;
                        }

                        if (para.BoolValue1)
                        {
                            pullValid = true;
                        }

                        result.PullValid = pullValid;
                        Market.Instance.OnReceivedData(actionType, result);
                        if (pullValid)
                        {
                            return;
                        }
                    }

                    // Reached when BoolValue0 is true, which skips the PullValid answer, or when
                    // the PullValid check came out false.
                    GetNetStories(actionType, para);
                }
                catch (Exception)
                {
                    // Any exception, including one thrown by OnReceivedData itself, ends in a
                    // PullValid=true answer, so the caller is told to pull.
                    result.ResultType = TaskResultTypes.PullValid; //allow pull stories
                    result.PullValid = true;
                    Market.Instance.OnReceivedData(actionType, result);
                }
            });

            return null;
        }

        /// <summary>
        /// The stories reply has two arrays: "public_objects", a list of groups, and "objects", a
        /// flat list. Both are merged into one list, newest first.
        /// </summary>
        private void GetNetStories(ActionTypes actionType, ActionParamer para)
        {
            var successCallback = new Action<JToken>((result) =>
            {
                var publicStories = new List<Story>(10);
                var norStorys = new List<Story>(10);
                // When the reply has no values, both lists stay empty and a Success result with an
                // empty list is still reported.
                if (result.HasValues)
                {
                    if (result.Value<JArray>("public_objects") is JArray publicObjs)
                    {
                        publicStories = GetPublicStories(publicObjs);
                    }

                    if (result.Value<JArray>("objects") is JArray objs)
                    {
                        norStorys = GetStories(objs);
                    }
                }
                else
                {
                    LogHelper.Error("result has no values");
                }

                var resultMsg = new TaskResult() {ResultType = TaskResultTypes.Success};
                publicStories.ForEach(x => { norStorys.Add(x); });
                // Public stories are appended first and then everything is sorted by Timestamp,
                // descending. For example, timestamps 5, 9 and 7 come out as 9, 7, 5.
                norStorys = norStorys.OrderByDescending(v => v.Timestamp).ToList();
                resultMsg.Data = norStorys;

                // Local storage is only touched when at least one story came back. An empty reply
                // leaves stored stories unchanged.
                if (norStorys.Count > 0)
                {
                    para.Str0 = string.Empty;
                    para.Str1 = string.Empty;
                    para.BoolValue0 = false; //clear invalid para
                    para.SuccessCallback = null;
                    para.Target = null; //clear callback action
                    // Viewed flags from stored rows are copied onto the fresh stories before they
                    // replace those rows, so a story already marked viewed keeps that mark after
                    // the sync.
                    SetLocalData(norStorys);
                    para.Models = norStorys;
                    ForDBTask.Instance.DBAddOrReplace(para);
                }

                Market.Instance.OnReceivedData(actionType, resultMsg);
            });

            para.SuccessCallback = successCallback;
            NetMarket.Instance.Work(NetActionTypes.GetStoryList, para);
        }

        private List<Story> GetStories(JArray objects)
        {
            List<Story> storys = new List<Story>();
            foreach (var item in objects)
            {
                // Flat-list stories are built with Story(false) and public ones with Story(true).
                // Each one is marked synced after its JSON is applied.
                var story = new Story(false);
                MessageConvert.UpdateStoryFromJson(story, item.ToObject<JObject>());
                story.SetIsSynced();
                storys.Add(story);
            }

            return storys;
        }

        private List<Story> GetPublicStories(JArray objects)
        {
            List<Story> storys = new List<Story>();
            foreach (var entry in objects)
            {
                // Each public entry groups its stories under "objects". The "info" object is read
                // but not applied to the stories.
                var objs = entry.Value<JArray>("objects");
                var info = entry.Value<JObject>("info");
                foreach (var item in objs)
                {
                    var story = new Story(true);
                    MessageConvert.UpdateStoryFromJson(story, item.ToObject<JObject>());
                    story.SetIsSynced();
                    storys.Add(story);
                }
            }

            return storys;
        }

        /// <summary>
        /// Copies IsViewed=true from matching database rows onto the given stories. Returns true if
        /// at least one story was updated, and false when nothing matched or the lookup did not
        /// succeed.
        /// </summary>
        private bool SetLocalData(List<Story> storys)
        {
            var hasViewed = false;
            StringBuilder stb = new StringBuilder();
            storys.ForEach(x =>
            {
                // Each ObjectId is wrapped in single quotes with any inner quote doubled, then
                // joined with commas. For example, ids a and b'c become 'a','b''c'. A null id adds
                // ''.
                stb.Append("'" + x.ObjectId?.Replace("'", "''") + "',");
            });
            var arg = stb.ToString().TrimEnd(',');

            var dbActParam = new ActionParamer()
            {
                Str0 = typeof(Story).ToString(),
                Str1 = arg,
            };

            var dbResult = DBMarket.Instance.Execute(DBActionTypes.GetByKeyIDs, dbActParam);

            if (dbResult.ResultType == TaskResultTypes.Success)
            {
                if (dbResult.Data is List<object> result)
                {
                    foreach (var item in result)
                    {
                        // Only stored rows already marked viewed matter here. Unviewed rows never
                        // reset a fresh story's flag.
                        if (item is Story dbStory 
                            && dbStory.IsViewed)
                        {
                            var querys = storys
                                .Where(v => v.ObjectId.Equals(dbStory.ObjectId))
                                .ToList();
                            if (querys != null && querys.Count() > 0)
                            {
                                hasViewed = true;
                                querys.ForEach(x =>
                                {
                                    x.IsViewed = dbStory.IsViewed;
                                });
                            }
                        }
                    }
                }
            }
            return hasViewed;
        }

        /// <summary>
        /// Routes pushed story events by their "name" field. Names other than sync_story and
        /// view_story are ignored.
        /// </summary>
        internal void ReceiveStoryMessage(JObject jObj)
        {
            var name = jObj.Value<string>("name");
            var edata = jObj.Value<JObject>("edata");
            if (name.Equals("sync_story"))
            {
                HandleSyncStory(edata);
            }
            else if (name.Equals("view_story"))
            {
                HandleViewStory(edata);
            }
        }

        /// <summary>
        /// Incremental sync from a pushed event. Stories in "add" and "add_public" are stored the
        /// same way as in GetNetStories but not sorted. Ids in "delete" are removed. Both lists are
        /// reported under SyncStories, with the added stories in Data and the deleted ids in Data1.
        /// </summary>
        private void HandleSyncStory(JObject edata)
        {
            var add = edata.Value<JArray>("add");
            var addPublic = edata.Value<JArray>("add_public");
            var delete = edata.Value<JArray>("delete");
            var norStorys = GetStories(add);
            var publicStories = GetPublicStories(addPublic);
            var deleteStoryIds = GetDeleteStoryIds(delete);

            TaskResult resultMsg = new TaskResult() {ResultType = TaskResultTypes.Success};
            publicStories.ForEach(x => { norStorys.Add(x); });
            resultMsg.Data = norStorys;
            resultMsg.Data1 = deleteStoryIds;
            if (norStorys.Count > 0)
            {
                SetLocalData(norStorys);
                ForDBTask.Instance.DBAddOrReplace(new ActionParamer {Models = norStorys});
            }

            if (deleteStoryIds.Count > 0)
            {
                // DBDeleteByModel works from models, so each id is wrapped in a bare Story(false)
                // that carries only its ObjectId.
                var deleteStorys = new List<Story>();
                deleteStoryIds.ForEach(x =>
                {
                    deleteStorys.Add(new Story(false) {ObjectId = x});
                });
                ForDBTask.Instance.DBDeleteByModel(new ActionParamer() {Models = deleteStorys});
            }

            Market.Instance.OnReceivedData(ActionTypes.SyncStories, resultMsg);
        }

        private List<string> GetDeleteStoryIds(JArray objects)
        {
            List<string> deleteIds = new List<string>();
            foreach (var item in objects)
            {
                string oId = item.Value<string>("object_id");
                deleteIds.Add(oId);
            }

            return deleteIds;
        }

        /// <summary>
        /// Marks one stored story as viewed and reports it together with the head model looked up
        /// for "buid".
        /// </summary>
        private void HandleViewStory(JObject edata)
        {
            var objId = edata.Value<string>("object");
            var buid = edata.Value<string>("buid");
            var user = ForChatersTask.Instance.GetHeadModelById(buid, false);

            var dbActParam = new ActionParamer()
            {
                Str0 = typeof(Story).ToString(),
                Str1 = objId,
            };
            var dbResult = DBMarket.Instance.Execute(DBActionTypes.GetByKeyID, dbActParam);

            if (dbResult.ResultType == TaskResultTypes.Success && dbResult.Data is Story dbStory)
            {
                dbStory.IsViewed = true;
                dbActParam.Str0 = string.Empty;
                dbActParam.Str1 = string.Empty;
                dbActParam.Target = dbStory;
                ForDBTask.Instance.DBUpdateByModel(dbActParam);
            }
            else
            {
                // When no row exists yet, a placeholder holding only ObjectId and IsViewed is
                // stored. A later full sync that finds it through SetLocalData keeps the story
                // marked viewed.
                var newStory = new Story(false)
                {
                    ObjectId = objId,
                    IsViewed = true,
                };
                dbActParam.Str0 = string.Empty;
                dbActParam.Str1 = string.Empty;
                dbActParam.Target = newStory;
                ForDBTask.Instance.DBAddOrReplace(dbActParam);
            }

            // Reported whether the row was updated or newly inserted, with the object id in Info
            // and the looked-up head model in Model.
            Market.Instance.OnReceivedData(ActionTypes.ViewStory, new TaskResult {Info = objId, Model = user});
        }
    }
}
