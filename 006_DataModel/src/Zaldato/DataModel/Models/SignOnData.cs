/*
 * Pairs sign-on JSON with a flag for whether it is the initial sign-on.
 */
using Newtonsoft.Json.Linq;

namespace Zaldato.DataModel.Models
{
    public class SignOnData
    {
        public JObject data;
        public bool IsInitialSignOn;
    }
}
