/*
 * Holds a single "stat_type" field, preset to StatType.ReceiveUnreadIm, under the code "05802020".
 */
using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Modules
{
    [ZensalioDataStatistic("05802020")]
    public class ReceiveUnreadImModule : BaseModule
    {
        [ZensalioDataStatistic(null, "stat_type")]
        public StatType Type { get; set; } = StatType.ReceiveUnreadIm;
    }
}
