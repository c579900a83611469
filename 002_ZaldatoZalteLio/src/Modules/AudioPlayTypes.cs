/*
 * Tags click and auto audio play with statistic codes "1" and "2".
 */
using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Modules
{
    public enum AudioPlayTypes
    {
        [ZensalioDataStatistic( Value = "1")]
        Click,
        [ZensalioDataStatistic( Value = "2")]
        Auto,
    }
}
