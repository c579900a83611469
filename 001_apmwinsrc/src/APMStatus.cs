/*
 * Holds a crash flag for the APM instance; isCrashed returns the native crash flag.
 */
using apm_win.src.coreBase;
using apm_win.src.common;

namespace apm_win.src
{
    public class APMStatus
    {
        public bool isNativeCrashed = false;

        public bool isCrashed()
        {
            return isNativeCrashed;
        }
    }
}
