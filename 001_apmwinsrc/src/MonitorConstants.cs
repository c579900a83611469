/*
 * Declares an empty internal class with no members.
 */
using apm_win.src.coreBase;
using apm_win.src.common;

namespace apm_win.src
{
    class MonitorConstants
    {
    }
}
