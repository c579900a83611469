/*
 * Builds statistic records for the upgrade flow, where each concrete class is tagged with one
 * upgrade event name and fills a shared abstract base through its constructor. The base
 * constructor always stores the old and new version, the manual flag and a formatted log time.
 * Each subclass then sets at most the optional fields its step reports and leaves the rest null.
 * All fields are protected, so only a subclass constructor can populate them, and outside code
 * cannot change them afterwards.
 */
using System;
using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Models
{
    /// <summary>
    /// 升级的模板
    /// </summary>
    public abstract class BaseUpgradeStatActionModel : BaseModel
    {
        /// <summary>
        ///  是否手动升级
        /// </summary>
        /// <param name="logTime"></param>
        /// <param name="oldVersion"></param>
        /// <param name="newVersion"></param>
        /// <param name="isManual"></param>
        protected BaseUpgradeStatActionModel(string oldVersion, string newVersion, bool isManual,
            DateTime logTime)
        {
            // The base constructor runs before any subclass body, so these four common fields are
            // set before Count, SucCount, ErrorMsg or the flags are assigned.
            OldVersion = oldVersion;
            NewVersion = newVersion;
            IsManual = isManual;
            // The six f digits keep microseconds by truncating rather than rounding, so seconds of
            // 12.1234567 give 12.123456. The ':' is the culture's time separator, and the DateTime
            // is formatted as given, with no time-zone conversion.
            LogTime = logTime.ToString("yyyy-MM-dd HH:mm:ss.ffffff");
        }
        /// <summary>
        /// 旧版本
        /// </summary>
        [ZensalioDataStatistic( AliasName = "old_version")]
        protected string OldVersion { get; set;}

        /// <summary>
        /// 新版本
        /// </summary>
        [ZensalioDataStatistic( AliasName = "new_version")]
        protected string NewVersion { get; set;}

        /// <summary>
        /// 手动 1 自动 0
        /// </summary>
        [ZensalioDataStatistic( AliasName = "is_manual")]
        protected bool IsManual { get; set; }

        /// <summary>
        /// 时间格式：2014-12-12 12:12:12.123456
        /// </summary>
        [ZensalioDataStatistic( AliasName = "log_time")]
        protected string LogTime { get; set;}

        /// <summary>
        /// 数量
        /// </summary>
        [ZensalioDataStatistic( AliasName = "count")]
        protected int? Count {get;set;}

        /// <summary>
        /// 成功数量
        /// </summary>
        [ZensalioDataStatistic( AliasName = "suc_count")]
        protected int? SucCount { get; set; }

        /// <summary>
        /// 错误消息
        /// </summary>
        [ZensalioDataStatistic( AliasName = "error_msg")]
        protected string ErrorMsg { get; set; }

        /// <summary>
        /// 文件数量
        /// </summary>
        [ZensalioDataStatistic( AliasName = "update_count")]
        protected int? UpdateCount { get; set; }

        /// <summary>
        /// 是否点击重启升级
        /// </summary>
        [ZensalioDataStatistic( AliasName = "is_click_restart_update")]
        protected bool? IsClickRestartUpdate { get; set; }

        /// <summary>
        /// 是否完成
        /// </summary>
        [ZensalioDataStatistic( AliasName = "is_ok")]
        protected bool? IsOk { get; set; }

    }
    /// <summary>
    /// 1.发现新版本
    /// </summary>
    [ZensalioDataStatistic( Event = "FoundNewVersion")]
    public class FoundNewVersionAction : BaseUpgradeStatActionModel
    {
        /// <summary>
        /// Sets only the common fields, so Count, SucCount, ErrorMsg, UpdateCount,
        /// IsClickRestartUpdate and IsOk all stay null for this event.
        /// </summary>
        public FoundNewVersionAction( string oldVersion, string newVersion, bool isManual, DateTime logTime) :
            base( oldVersion, newVersion, isManual, logTime)
        {

        }
    }

    /// <summary>
    /// 2.开始预安装升级包
    /// </summary>
    [ZensalioDataStatistic( Event = "StartPrepareUpdates")]
    public class StartPrepareUpdatesAction : BaseUpgradeStatActionModel
    {
        public StartPrepareUpdatesAction(int count, string oldVersion, string newVersion, bool isManual, DateTime logTime) :
            base( oldVersion, newVersion, isManual, logTime)
        {
            // count goes into the nullable Count, so this event reports a number while suc_count
            // and error_msg stay null.
            Count = count;
        }
    }

    /// <summary>
    /// 2. 预安装升级包中的（2.1.）预下载镜像包和压缩包
    /// </summary>
    [ZensalioDataStatistic( Event = "PrepareUpdates_Download")]
    public class PrepareUpdatesDownloadAction : BaseUpgradeStatActionModel
    {
        /// <summary>
        /// Sub-step results carry a total count, a success count and error text, with no relation
        /// enforced between them; count 4 with sucCount 3 is stored as given, and errorMsg may be
        /// null.
        /// </summary>
        public PrepareUpdatesDownloadAction(int count, int sucCount,string errorMsg, string oldVersion, string newVersion, bool isManual, DateTime logTime) :
            base( oldVersion, newVersion, isManual, logTime)
        {
            Count = count;
            SucCount = sucCount;
            ErrorMsg = errorMsg;
        }
    }

      /// <summary>
      /// 2. 预安装升级包中的（2.2.）预检查镜像包和压缩包
      /// </summary>
      [ZensalioDataStatistic( Event = "PrepareUpdates_Check")]
    public class PrepareUpdatesCheckAction : BaseUpgradeStatActionModel
    {
        /// <summary>
        /// Same three-result shape as the download sub-step, reported under PrepareUpdates_Check.
        /// </summary>
        public PrepareUpdatesCheckAction(int count, int sucCount, string errorMsg, string oldVersion, string newVersion, bool isManual, DateTime logTime) :
            base( oldVersion, newVersion, isManual, logTime)
        {
            Count = count;
            SucCount = sucCount;
            ErrorMsg = errorMsg;
        }
    }


     /// <summary>
     /// 预安装升级包完成
     /// </summary>
     [ZensalioDataStatistic( Event = "EndPrepareUpdates")]
    public class EndPrepareUpdatesAction : BaseUpgradeStatActionModel
    {
        public EndPrepareUpdatesAction(bool isOK, string oldVersion, string newVersion, bool isManual, DateTime logTime) :
            base( oldVersion, newVersion, isManual, logTime)
        {
            // isOK goes into the nullable IsOk, so only the two end events carry is_ok and every
            // other upgrade event leaves it null.
            IsOk = isOK;
        }
    }

    /// <summary>
    ///  收到升级通知窗口显示
    /// </summary>
    [ZensalioDataStatistic( Event = "OnShowNotifyUpdateWindow")]
    public class OnShowNotifyUpdateWindowAction : BaseUpgradeStatActionModel
    {
        public OnShowNotifyUpdateWindowAction(bool isClickRestartUpdate, string oldVersion, string newVersion, bool isManual, DateTime logTime) :
            base(oldVersion, newVersion, isManual, logTime)
        {
            // Only this event fills is_click_restart_update; all others leave it null.
            IsClickRestartUpdate = isClickRestartUpdate;
        }
    }

    /// <summary>
    /// 3.开始安装升级包
    /// </summary>
    [ZensalioDataStatistic( Event = "StartApplyUpdates")]
    public class StartApplyUpdatesAction : BaseUpgradeStatActionModel
    {
        public StartApplyUpdatesAction(int updateCount, string oldVersion, string newVersion, bool isManual, DateTime logTime) :
            base(oldVersion, newVersion, isManual, logTime)
        {
            // updateCount fills update_count, which is distinct from count: the apply start
            // reports a file number, while the sub-steps below report count and suc_count.
            UpdateCount =  updateCount;
        }
    }

    /// <summary>
    /// 3. apply updates：（3.1.）检查Dll引用（补丁）
    /// </summary>
    [ZensalioDataStatistic( Event = "ApplyUpdates_CheckDllRef")]
    public class ApplyUpdatesCheckDllRefAction : BaseUpgradeStatActionModel
    {
        /// <summary>
        /// Apply sub-steps 3.1 to 3.5 share one constructor shape, with count, sucCount and
        /// errorMsg placed before the four common arguments.
        /// </summary>
        public ApplyUpdatesCheckDllRefAction(int count, int sucCount, string errorMsg, string oldVersion, string newVersion, bool isManual, DateTime logTime) :
            base(oldVersion, newVersion, isManual, logTime)
        {
            Count = count;
            SucCount = sucCount;
            ErrorMsg = errorMsg;
        }
    }

    /// <summary>
    /// 3. apply updates：（3.2.）检查文件是否存在
    /// </summary>
    [ZensalioDataStatistic( Event = "ApplyUpdates_CheckUpdateFiles")]
    public class ApplyUpdatesCheckUpdateFilesAction : BaseUpgradeStatActionModel
    {
        /// <summary>
        /// The argument order matches the other sub-steps; because both counts are int, swapping
        /// count and sucCount still compiles.
        /// </summary>
        public ApplyUpdatesCheckUpdateFilesAction(int count, int sucCount, string errorMsg, string oldVersion, string newVersion, bool isManual, DateTime logTime) :
            base(oldVersion, newVersion, isManual, logTime)
        {
            Count = count;
            SucCount = sucCount;
            ErrorMsg = errorMsg;
        }
    }

    /// <summary>
    /// 3. apply updates：（3.3.）备份
    /// </summary>
    [ZensalioDataStatistic( Event = "ApplyUpdates_Backup")]
    public class ApplyUpdatesBackupAction : BaseUpgradeStatActionModel
    {
        /// <summary>
        /// Backup step; as in each sibling, its Count, SucCount and ErrorMsg are written after the
        /// base fields.
        /// </summary>
        public ApplyUpdatesBackupAction(int count, int sucCount, string errorMsg, string oldVersion, string newVersion, bool isManual, DateTime logTime) :
            base(oldVersion, newVersion, isManual, logTime)
        {
            Count = count;
            SucCount = sucCount;
            ErrorMsg = errorMsg;
        }
    }

    /// <summary>
    /// 3. apply updates：（3.4.）更新
    /// </summary>
    [ZensalioDataStatistic( Event = "ApplyUpdates_Update")]
    public class ApplyUpdatesUpdateAction : BaseUpgradeStatActionModel
    {
        /// <summary>
        /// Update step with the same fields as backup; a zero sucCount is stored as 0, not null,
        /// because a value is always passed.
        /// </summary>
        public ApplyUpdatesUpdateAction(int count, int sucCount, string errorMsg, string oldVersion, string newVersion, bool isManual, DateTime logTime) :
            base(oldVersion, newVersion, isManual, logTime)
        {
            Count = count;
            SucCount = sucCount;
            ErrorMsg = errorMsg;
        }
    }

    /// <summary>
    /// 3. apply updates：（3.5.）回滚
    /// </summary>
    [ZensalioDataStatistic( Event = "ApplyUpdates_RollBack")]
    public class ApplyUpdatesRollBackAction : BaseUpgradeStatActionModel
    {
        /// <summary>
        /// Rollback step; like the others it has no default arguments, so every count must be
        /// supplied.
        /// </summary>
        public ApplyUpdatesRollBackAction(int count, int sucCount, string errorMsg, string oldVersion, string newVersion, bool isManual, DateTime logTime) :
            base(oldVersion, newVersion, isManual, logTime)
        {
            Count = count;
            SucCount = sucCount;
            ErrorMsg = errorMsg;
        }
    }

    /// <summary>
    /// 升级安装完成
    /// </summary>
    [ZensalioDataStatistic( Event = "EndApplyUpdates")]
    public class EndApplyUpdatesAction : BaseUpgradeStatActionModel
    {
        /// <summary>
        /// Closes the apply phase the way EndPrepareUpdatesAction closes the prepare phase, setting
        /// only IsOk.
        /// </summary>
        public EndApplyUpdatesAction(bool isOk, string oldVersion, string newVersion, bool isManual, DateTime logTime) :
            base(oldVersion, newVersion, isManual, logTime)
        {
            // Both true and false end up in is_ok; only events that never set it leave it null.
            IsOk = isOk;
        }
    }

}
