/*
 * Wraps one BaseUpgradeStatActionModel object under the "action" key, with class code "05006010".
 */
using Zaldato.ZalteLio.Attributes;
using Zaldato.ZalteLio.Models;

namespace Zaldato.ZalteLio.Modules
{
    [ZensalioDataStatistic("05006010", null)]
    public class UpgradeStatModule : BaseModule
    {
        [ZensalioDataStatistic(null, "action")]
        public BaseUpgradeStatActionModel Action { get; set; }
    }
}
