/*
 * Declares an empty public APM class in the apm_win namespace, separate from apm_win.src.APM.
 */
using apm_win.src;

namespace apm_win
{
    public class APM
    {
        
    }
}
