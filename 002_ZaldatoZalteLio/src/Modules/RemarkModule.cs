using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Modules
{
    /// <summary>
    /// Remark event, code 01000150. ActionEnum reports "101", "102" and "205", and HasRemarkEnum
    /// and ModifyEnum report strings that don't follow their member values. Always convert through
    /// the attribute, never by casting.
    /// </summary>
    [ZensalioDataStatistic("01000150")]
    public class RemarkModule : BaseModule
    {
        /// <summary>
        /// 操作类型
        /// </summary>
        public enum ActionEnum
        {
            /// <summary>
            /// 显示备注编辑界面
            /// </summary>
            [ZensalioDataStatistic(param_value = "101")]
            ShowEditor = 0,

            /// <summary>
            /// 点击备注编辑界面
            /// </summary>
            [ZensalioDataStatistic(param_value = "102")]
            EditorClick = 1,

            /// <summary>
            /// 保存备注
            /// </summary>
            [ZensalioDataStatistic(param_value = "205")]
            Result = 2
        }

        /// <summary>
        /// 备注实际入口
        /// </summary>
        public enum PageEnum
        {
            /// <summary>
            /// 资料页
            /// </summary>
            [ZensalioDataStatistic(param_value = "profile")]
            Profile = 0
        }

        /// <summary>
        /// 备注入口
        /// </summary>
        public enum SourceEnum
        {
            /// <summary>
            /// 资料页入口
            /// </summary>
            [ZensalioDataStatistic(param_value = "profile")]
            Profile = 0
        }

        /// <summary>
        /// 是否有备注
        /// </summary>
        public enum HasRemarkEnum
        {
            /// <summary>
            /// 有备注
            /// </summary>
            [ZensalioDataStatistic(param_value = "1")]
            Yes = 0,

            /// <summary>
            /// 没有备注
            /// </summary>
            [ZensalioDataStatistic(param_value = "0")]
            No = 1
        }

        /// <summary>
        /// 修改类型，打开我们界面该状态是0，保存时候确定是什么类型
        /// 1，保存修改
        /// 2，保存新建
        /// 3删除 
        /// 4未修改,直接点叉等退出
        /// </summary>
        public enum ModifyEnum
        {
            /// <summary>
            /// 保存修改
            /// </summary>
            [ZensalioDataStatistic(param_value = "1")]
            Add = 0,

            /// <summary>
            /// 保存新建
            /// </summary>
            [ZensalioDataStatistic(param_value = "2")]
            Change = 1,

            /// <summary>
            /// 删除
            /// </summary>
            [ZensalioDataStatistic(param_value = "3")]
            Delete = 2,

            /// <summary>
            /// 未修改,直接点叉等退出
            /// </summary>
            [ZensalioDataStatistic(param_value = "4")]
            Nothing = 3
        }

        /// <summary>
        /// 备注对象BUID
        /// </summary>
        [ZensalioDataStatistic(param_name = "buid")]
        public string Buid { get; set; }

        /// <summary>
        /// 备注操作行为
        /// </summary>
        [ZensalioDataStatistic(param_name = "action")]
        public ActionEnum Action { get; set; }

        /// <summary>
        /// 实际入口
        /// </summary>
        [ZensalioDataStatistic(null, "page", null, true)]
        public PageEnum? Page { get; set; }

        /// <summary>
        /// 入口
        /// </summary>
        [ZensalioDataStatistic(null, "source", null, true)]
        public SourceEnum? Source { get; set; }

        /// <summary>
        /// 是否有备注
        /// </summary>
        [ZensalioDataStatistic(null, "has_remarks", null, true)]
        public HasRemarkEnum? HasRemark { get; set; }

        /// <summary>
        /// 修改类型
        /// </summary>
        [ZensalioDataStatistic(null, "modify_type", null, true)]
        public ModifyEnum? Modify { get; set; }
    }
}
