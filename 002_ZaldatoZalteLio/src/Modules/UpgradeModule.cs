/*
 * Marks a showing of the upgrade prompt with a single flag, VersionNotMatch, which stays false
 * unless set.
 */
using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Modules
{
    /// <summary>
    /// 升级提示框展示事件
    /// </summary>
    [ZensalioDataStatistic(EventId = "05000012")]
    public class UpgradeModule : BaseModule
    {
        [ZensalioDataStatistic(Key = "version_not_match")]
        public bool VersionNotMatch { get; set; }
    }
}
