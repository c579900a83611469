/*
 * Declares an empty public class, CrashReportUtil, with no members.
 */
namespace Zaldato.ZalteLio
{
    public class CrashReportUtil
    {
    }
}
