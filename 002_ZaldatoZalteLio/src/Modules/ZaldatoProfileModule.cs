/*
 * Profile statistics module holding a BaseZaldatoProfileClickModel reference that starts as null.
 */
using Zaldato.ZalteLio.Attributes;
using Zaldato.ZalteLio.Models;

namespace Zaldato.ZalteLio.Modules
{
    [ZensalioDataStatistic("01000113")]
    public class ZaldatoProfileModule : BaseModule
    {
        #region Message fields
        private BaseZaldatoProfileClickModel profileClickModel = null;
        #endregion
    }
}
