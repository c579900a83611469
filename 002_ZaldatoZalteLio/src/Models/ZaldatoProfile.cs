using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Models
{
    /// <summary>
    /// Profile点击
    /// </summary>
    [ZensalioDataStatistic(Event = "notifications")]
    public class Notifications : BaseZaldatoProfileClickModel
    {
    }
    /// <summary>
    /// copy account data
    /// </summary>
    [ZensalioDataStatistic( Event = "copy_account_data")]
    public class CopyAccountDataClick : BaseZaldatoProfileClickModel
    {
    }
}
