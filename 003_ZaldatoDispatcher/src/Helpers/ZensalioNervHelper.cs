using Zaldato.DataCore.Tasks;

namespace Zaldato.Dispatcher.Helpers
{
    public class ZensalioNervHelper
    {
        /// <summary>
        /// Passes the active flag straight to the shared ZensalioNervTask instance.
        /// </summary>
        public static void onActiveChange(bool active)
        {
            ZensalioNervTask.Instance.onActiveChange(active);
        }
    }
}
