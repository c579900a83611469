using Zaldato.CommonLog;
using Zaldato.CommonHelper;
using Zaldato.DataModel.Extension;
using System;
using System.Threading.Tasks;
using CommonLogHelper = Zaldato.CommonLog.LogHelper;
using Zaldato.ZalteLio;
using ChannelNetworkManager = Zaldato.ChannelNetwork.NetMarket;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Zaldato.DataCommon;
using Zaldato.DataCore.Internal;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Models.Messages;
using Zaldato.DataModel.Structs;
using Zaldato.DB;
using Zaldato.DB.Common;
using Zaldato.ZalteLio.Modules;
using Newtonsoft.Json.Linq;


namespace Zaldato.DataCore.Tasks
{
    internal sealed class ForMessageGapTask : BaseTask
    {
        private const string LogTag = "MessageGap";

        /// <summary>
        /// A timestamp of -1 asks for the full history rather than a range.
        /// </summary>
        private const long FetchAllTs = -1;
        /// <summary>
        /// Gaps are checked 20 conversations at a time, and fetched pages hold up to 100 messages.
        /// </summary>
        private const int CheckBatchSize = 20;
        private const int FetchPageSize = 100;

        private static ForMessageGapTask _instance;

        private readonly TaskFactory gapTaskFactory;
        private readonly object fetchLock = new object();

        /// <summary>
        /// isGapFetching and currentRequestParams are guarded by fetchLock so only one gap request
        /// runs at a time.
        /// </summary>
        private bool isGapFetching = false;
        /// <summary>
        /// The (start, end) range of the fetch in progress, used to recognise duplicate requests.
        /// </summary>
        private Tuple<long, long> currentRequestParams;

        private long currentRequestTime;
        private long appLaunchTime;

        /// <summary>
        /// Why a continuity check runs: at app startup or when the user leaves a conversation.
        /// </summary>
        private enum CheckContinuousScene
        {
            Startup,
            LeaveConversation,
        }

        /// <summary>
        /// A gap request with no reply after this long no longer holds back the next one.
        /// </summary>
        private const long FetchTimeoutMs = 60000;
        /// <summary>
        /// Stored with the DB versions, so the startup check keeps its interval across starts.
        /// </summary>
        private const string StartupCheckVersionName = "MessageGapCheckTime";

        /// <summary>
        /// When each chat was last checked, so one chat is checked at most once an interval.
        /// </summary>
        private readonly ConcurrentDictionary<string, long> lastCheckTimes = new ConcurrentDictionary<string, long>();
        private string openChat;

        public ForMessageGapTask()
        {
            _instance = this;
            gapTaskFactory = new TaskFactory();
            appLaunchTime = TimeHelper.GetTimeStamp();
        }

        /// <summary>
        /// Runs beside the chat and message tasks: the chat list synced from the server starts the
        /// startup check, and opening a chat checks the one left.
        /// </summary>
        protected override List<ActionTypes> RegisterTaskType()
        {
            return new List<ActionTypes> { ActionTypes.GetChaters, ActionTypes.OpenChat };
        }

        protected internal override object StartTask(ActionTypes actionType, ActionParamer para)
        {
            var config = ABSettingData.MessageGapContinuousConfig;
            if (config == null || !config.IsEnable)
            {
                return null;
            }
            if (actionType == ActionTypes.GetChaters && para.BoolValue0)
            {
                gapTaskFactory.StartNew(() => CheckContinuous(CheckContinuousScene.Startup, null, config));
            }
            else if (actionType == ActionTypes.OpenChat)
            {
                string left = System.Threading.Interlocked.Exchange(ref openChat, para.Str0);
                if (!string.IsNullOrEmpty(left) && left != para.Str0)
                {
                    gapTaskFactory.StartNew(() => CheckContinuous(CheckContinuousScene.LeaveConversation, left, config));
                }
            }
            return null;
        }

        private void CheckContinuous(CheckContinuousScene scene, string chat, CheckMsgIsContinuousConfig config)
        {
            try
            {
                long now = TimeHelper.GetTimeStamp();
                List<string> chats;
                if (scene == CheckContinuousScene.Startup)
                {
                    var version = DBMarket.Instance.Execute(DBActionTypes.ReadVersion, new ActionParamer { Str0 = StartupCheckVersionName });
                    long last;
                    if (long.TryParse(version.Data as string, out last) && now - last < config.StartupCheckInterval * 1000L)
                    {
                        return;
                    }
                    DBMarket.Instance.Execute(DBActionTypes.WriteVersion, new ActionParamer { Str0 = StartupCheckVersionName, Str1 = now.ToString() });
                    var chaters = DBMarket.Instance.Execute(ActionTypes.GetChaters, new ActionParamer()).Data as IEnumerable<ChaterModel>;
                    chats = (chaters ?? new ChaterModel[0]).OrderByDescending(c => c.LastMessageTime).Take(CheckBatchSize).Select(c => c.KeyID).ToList();
                }
                else
                {
                    long last;
                    if (lastCheckTimes.TryGetValue(chat, out last) && now - last < config.ConversationCheckInterval * 1000L)
                    {
                        return;
                    }
                    chats = new List<string> { chat };
                }
                CommonLogHelper.Info($"[{LogTag}] {scene} check of {chats.Count} chats, {now - appLaunchTime} ms after start");
                foreach (var item in chats)
                {
                    lastCheckTimes[item] = now;
                    CheckChat(item, config, now);
                }
            }
            catch (Exception ex)
            {
                CommonLogHelper.Error($"[{LogTag}] check failed", ex);
            }
        }

        /// <summary>
        /// Finds the gaps among the chat's newest stored messages, drops those the message chain
        /// already holds, and asks the server for the rest when gap filling is on.
        /// </summary>
        private void CheckChat(string chat, CheckMsgIsContinuousConfig config, long now)
        {
            var msgs = DBMarket.Instance.Execute(ActionTypes.GetConversation, new ActionParamer { Str0 = chat, TimeStamp1 = long.MaxValue, Int0 = config.Limit }).Data as List<MessageModel>
                ?? new List<MessageModel>();
            var gaps = FindGaps(msgs, config);
            var holes = gaps.Where(g => DBMarket.Instance.Execute(ActionTypes.GetCenterMessageLib,
                new ActionParamer { Str0 = chat, TimeStamp0 = g.Item1, TimeStamp1 = g.Item2 }).ResultType != TaskResultTypes.Success).ToList();
            var module = new ImTechLogCheckGapModule
            {
                CheckEnabled = "yes",
                CheckSize = msgs.Count,
                RawHoleCount = gaps.Count,
                FilteredHoleCount = holes.Count,
                HasHole = holes.Count > 0 ? "yes" : "no",
                LastCheckMsgIsContinuousTs = now,
                MsgsFirstTs = msgs.Count > 0 ? msgs.Min(m => m.TimestampNano) : 0,
                MsgsLastTs = msgs.Count > 0 ? msgs.Max(m => m.TimestampNano) : 0,
                GapInfo = string.Join(" ", holes.Take(10).Select(g => g.Item1 + "-" + g.Item2)),
            };
            if (config.MessageGapEnable && ZALDATO.Instance.User.State == (int)UserState.Online)
            {
                foreach (var hole in holes)
                {
                    if (RequestGap(chat, hole.Item1, hole.Item2))
                    {
                        module.FillTimes++;
                        module.LastFillTs = TimeHelper.GetTimeStamp();
                        module.LastFillParams = chat + ":" + hole.Item1 + "-" + hole.Item2;
                    }
                }
            }
            ZalteLioManager.Instance.ReadyReport(module);
        }

        /// <summary>
        /// Each message names the server time of the one before it (PreMessageTs). Where that is
        /// later than the stored message before it, by more than MaxTsRemain, the server holds
        /// messages the store lacks: a gap from that stored message to this one.
        /// </summary>
        internal static List<Tuple<long, long>> FindGaps(IList<MessageModel> msgs, CheckMsgIsContinuousConfig config)
        {
            var sorted = msgs.Where(m => !config.FilterNoneServerTs || m.TimestampNano > 0).OrderBy(m => m.TimestampNano).ToList();
            var gaps = new List<Tuple<long, long>>();
            for (int i = 1; i < sorted.Count; i++)
            {
                long prevTs = sorted[i - 1].TimestampNano;
                long pre = sorted[i].PreMessageTs;
                if (pre > prevTs && pre - prevTs > config.MaxTsRemain)
                {
                    gaps.Add(Tuple.Create(prevTs, sorted[i].TimestampNano));
                }
            }
            return gaps;
        }

        /// <summary>
        /// Asks for the messages between start and end, newest first, a page at a time; one request
        /// runs at a time and a repeat of the running one is dropped. When the server has no more,
        /// the range is written to the message chain, so the gap is not seen again.
        /// </summary>
        private bool RequestGap(string chat, long start, long end)
        {
            long now = TimeHelper.GetTimeStamp();
            var request = Tuple.Create(start, end);
            lock (fetchLock)
            {
                if (isGapFetching && (request.Equals(currentRequestParams) || now - currentRequestTime < FetchTimeoutMs))
                {
                    return false;
                }
                isGapFetching = true;
                currentRequestParams = request;
                currentRequestTime = now;
            }
            ZalteLioManager.Instance.ReadyReport(new ImTechLogRequestGapModule { StartTs = start, EndTs = end });
            var para = new ActionParamer { Str0 = chat, TimeStamp0 = start, TimeStamp1 = end, Int0 = FetchPageSize };
            para.SuccessCallback = response =>
            {
                long next = -1;
                try
                {
                    var items = (response as JArray)?.OfType<JObject>().ToList();
                    if (items == null)
                    {
                        CommonLogHelper.Warn($"[{LogTag}] no reply for {chat} {start}-{end}");
                        return;
                    }
                    var all = items.Select(j => MessageConvert.CreateFromJObject(j, MessageOrigin.HISTORY, j.Value<bool>("is_sent") ? MessageType.Sent : MessageType.Received)).ToList();
                    // Recalled messages count for paging but are not stored.
                    var msgs = all.Where(m => !m.SysDeleteMessage).ToList();
                    msgs.ForEach(m => m.Acked = true);
                    if (msgs.Count > 0)
                    {
                        ForDBTask.Instance.DBAddOrReplace(new ActionParamer { Models = msgs });
                    }
                    long oldest = all.Count > 0 ? all.Min(m => m.TimestampNano) : start;
                    if (all.Count < FetchPageSize || oldest <= start)
                    {
                        DBMarket.Instance.Execute(ActionTypes.AddLinkManyMessage, new ActionParamer { Str0 = chat, TimeStamp0 = start, TimeStamp1 = end });
                    }
                    else
                    {
                        next = oldest;
                    }
                }
                catch (Exception ex)
                {
                    CommonLogHelper.Error($"[{LogTag}] gap fetch failed", ex);
                }
                finally
                {
                    lock (fetchLock)
                    {
                        isGapFetching = false;
                    }
                }
                if (next > 0)
                {
                    RequestGap(chat, start, next);
                }
            };
            ChannelNetworkManager.Instance.Work(NetActionTypes.GetConversation, para);
            return true;
        }
    }
}
