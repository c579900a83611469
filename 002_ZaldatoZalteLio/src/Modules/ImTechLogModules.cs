/*
 * Defines three tech-log record shapes that share one class-level identifier and the
 * ImTechLogBaseModule base. They differ in the Action value each constructor assigns:
 * CheckGapResult, RequestGap or BatchSaveMsgs. The gap-check record gathers counts, timestamps and
 * space-separated detail strings about message holes. The request record holds a start/end pair
 * with a timestamp list, and the batch-save record holds a start marker, count, timestamp text,
 * source and error. All fields are plain auto-properties, so the producer fills them; nothing is
 * computed or checked here.
 */
using Zaldato.ZalteLio.Attributes;
using Zaldato.DataModel;
using System;

namespace Zaldato.ZalteLio.Modules
{
    /// <summary>
    /// This identifier string is the same on all three classes in this file, so it alone does not
    /// tell which record was built; the Action set in each constructor does.
    /// </summary>
    [ZensalioDataStatistic("05000045")]
    public class ImTechLogCheckGapModule : ImTechLogBaseModule
    {
        /// <summary>
        /// base() runs to completion before the constructor body, so the Action assignment below
        /// comes after anything the base constructor sets.
        /// </summary>
        public ImTechLogCheckGapModule() : base()
        {
            // Because it runs after base(), this assignment replaces any default Action from the
            // base. The int and long fields below stay 0 and the strings stay null until the
            // caller sets them.
            this.Action = ImTechLogAction.CheckGapResult;
        }

        /// <summary>
        /// 发现消息空洞需要检查的数量。单聊是单聊的数量。群聊是群聊内所有用户会话的数量总和。
        /// </summary>
        [ZensalioDataStatistic(param_name = "check_size")]
        public int CheckSize { get; set; }

        /// <summary>
        /// 是否存在空洞。yes表示存在
        /// </summary>
        [ZensalioDataStatistic(param_name = "has_hole")]
        public string HasHole { get; set; }

        /// <summary>
        /// 单聊服务不返回删除记录导致误判为空钩的记录数
        /// </summary>
        [ZensalioDataStatistic(param_name = "raw_hole_count")]
        public int RawHoleCount { get; set; }

        /// <summary>
        /// 过滤掉误判为空洞的记录之后的空洞数。单聊是空洞个数。群聊填0
        /// </summary>
        [ZensalioDataStatistic(param_name = "filtered_hole_count")]
        public int FilteredHoleCount { get; set; }

        /// <summary>
        /// 空洞最终处理方式为随机已有的gap。这部分就是空洞中的已要求重新请求的次数。单聊是空洞个数。群聊
        /// </summary>
        [ZensalioDataStatistic(param_name = "no_delete_record_gap_count")]
        public int NoDeleteRecordGapCount { get; set; }

        /// <summary>
        /// 是否进行了消息空洞的检查。是否开启消息空洞的检查。yes表示开启检查
        /// </summary>
        [ZensalioDataStatistic(param_name = "check_enabled")]
        public string CheckEnabled { get; set; }

        /// <summary>
        /// 修补空洞执行的次数。单聊是修补单聊里的消息空洞的次数。群聊是群聊内所有用户会话的次数总和。
        /// </summary>
        [ZensalioDataStatistic(param_name = "fill_times")]
        public long FillTimes { get; set; }

        /// <summary>
        /// 最后修补空洞的执行时间。单聊是单聊消息修补空洞最后的执行时间。群聊是最后单向会话修补空洞执行的时间。
        /// </summary>
        [ZensalioDataStatistic(param_name = "last_fill_ts")]
        public long LastFillTs { get; set; }

        /// <summary>
        /// 最后一次修补空洞处理了的count
        /// </summary>
        [ZensalioDataStatistic(param_name = "last_fill_count")]
        public long LastFillCount { get; set; }

        /// <summary>
        /// 最后一次修补空洞请求的参数。单聊是单聊消息修补空洞请求的参数。群聊是单向会话修补空洞请求的参数
        /// </summary>
        [ZensalioDataStatistic(param_name = "last_fill_params")]
        public string LastFillParams { get; set; }

        /// <summary>
        /// 当前请求最后一次修补空洞返回的gap详细信息，最新的修补放前面，超过10条丢弃
        /// </summary>
        [ZensalioDataStatistic(param_name = "gap_info")]
        public string GapInfo { get; set; }

        /// <summary>
        /// 去重后的数量
        /// </summary>
        [ZensalioDataStatistic(param_name = "duplicate_prets_count")]
        public int DuplicatePretsCount { get; set; }

        /// <summary>
        /// 当前修补gap的参数。单向会话和单聊都会用到
        /// </summary>
        [ZensalioDataStatistic(param_name = "current_fill_gap_param")]
        public string CurrentFillGapParam { get; set; }

        /// <summary>
        /// 当前执行gap的时间。单向会话和单聊都会用到
        /// </summary>
        [ZensalioDataStatistic(param_name = "current_fill_gap_time")]
        public long CurrentFillGapTime { get; set; }

        /// <summary>
        /// 最后成功执行插入旧消息的时间。目的判断插入旧消息是否阻塞
        /// </summary>
        [ZensalioDataStatistic(param_name = "last_sync_msg_ts")]
        public long LastSyncMsgTs { get; set; }

        /// <summary>
        /// 最后插入消息的时间（来自插入push和sync）。目的判断插入消息是否阻塞
        /// </summary>
        [ZensalioDataStatistic(param_name = "last_msg_ts")]
        public long LastMsgTs { get; set; }

        /// <summary>
        /// 最后一次删除会话或者退群的时间。目的判断会话表和会话消息是否串了
        /// </summary>
        [ZensalioDataStatistic(param_name = "last_delete_conversation_ts")]
        public string LastDeleteConversationTs { get; set; }

        /// <summary>
        /// 检查类型，单聊check out of range，群聊 check group max seq less than msg seq
        /// </summary>
        [ZensalioDataStatistic(param_name = "check_type")]
        public string CheckType { get; set; }

        /// <summary>
        /// 上次检查消息连续性的时间戳
        /// </summary>
        [ZensalioDataStatistic(param_name = "last_check_msg_is_continuous_ts")]
        public long LastCheckMsgIsContinuousTs { get; set; }

        /// <summary>
        /// isContinuous 检查的消息列表中第一条消息的ts
        /// </summary>
        [ZensalioDataStatistic(param_name = "msgs_first_ts")]
        public long MsgsFirstTs { get; set; }

        /// <summary>
        /// isContinuous 检查的消息列表中最后一条消息的ts
        /// </summary>
        [ZensalioDataStatistic(param_name = "msgs_last_ts")]
        public long MsgsLastTs { get; set; }

        /// <summary>
        /// 检查的消息中，重复的消息列表，用空格分割（最多10条）
        /// </summary>
        [ZensalioDataStatistic(param_name = "dup_info")]
        public string DupInfo { get; set; }

        /// <summary>
        /// 确认 gap 服务端是否存在的处理结果，用空格分割（最多10条）
        /// </summary>
        [ZensalioDataStatistic(param_name = "gap_server_not_exist")]
        public string GapServerNotExist { get; set; }

        /// <summary>
        /// 检查gaps发现有错误的数据
        /// </summary>
        [ZensalioDataStatistic(param_name = "wrong_gaps")]
        public string WrongGaps { get; set; }
    }

    /// <summary>
    /// Uses the same identifier as the gap-check class; only the RequestGap action set below
    /// separates the two records.
    /// </summary>
    [ZensalioDataStatistic("05000045")]
    public class ImTechLogRequestGapModule : ImTechLogBaseModule
    {
        /// <summary>
        /// As in the other constructors here, the base constructor runs first and then the action
        /// is fixed.
        /// </summary>
        public ImTechLogRequestGapModule() : base()
        {
            // StartTs and EndTs are separate longs with no ordering check, and Tss is free text,
            // so nothing here requires StartTs to be at most EndTs.
            this.Action = ImTechLogAction.RequestGap;
        }

        /// <summary>
        /// 开始时间戳
        /// </summary>
        [ZensalioDataStatistic(param_name = "start_ts")]
        public long StartTs { get; set; }

        /// <summary>
        /// 结束时间戳
        /// </summary>
        [ZensalioDataStatistic(param_name = "end_ts")]
        public long EndTs { get; set; }

        /// <summary>
        /// 消息时间戳
        /// </summary>
        [ZensalioDataStatistic(param_name = "tss")]
        public string Tss { get; set; }
    }

    /// <summary>
    /// This is the third class under the shared identifier; its fields describe one batch of saved
    /// messages rather than a gap.
    /// </summary>
    [ZensalioDataStatistic("05000045")]
    public class ImTechLogBatchSaveMsgsModule : ImTechLogBaseModule
    {
        /// <summary>
        /// The base constructor runs before the action is fixed, as in the two classes above.
        /// </summary>
        public ImTechLogBatchSaveMsgsModule() : base()
        {
            // Start and Ts are strings rather than longs like the timestamps in the other two
            // classes, so the caller formats them. Count defaults to 0 when left unset.
            this.Action = ImTechLogAction.BatchSaveMsgs;
        }

        /// <summary>
        /// 消息开始时间戳
        /// </summary>
        [ZensalioDataStatistic(param_name = "start")]
        public string Start { get; set; }

        /// <summary>
        /// 消息数量
        /// </summary>
        [ZensalioDataStatistic(param_name = "count")]
        public int Count { get; set; }

        /// <summary>
        /// 消息时间戳
        /// </summary>
        [ZensalioDataStatistic(param_name = "ts")]
        public string Ts { get; set; }

        /// <summary>
        /// 消息源参数，page,push或者unknown
        /// </summary>
        [ZensalioDataStatistic(param_name = "source")]
        public string Source { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        [ZensalioDataStatistic(param_name = "error")]
        public string Error { get; set; }
    }
}
