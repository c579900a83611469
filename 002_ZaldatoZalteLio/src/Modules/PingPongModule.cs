/*
 * Declares a module with no properties of its own, set apart only by its class attribute.
 */
using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Modules
{
    [ZensalioDataStatistic("05000011")]
    public class PingPongModule : BaseModule
    {
    }
}
