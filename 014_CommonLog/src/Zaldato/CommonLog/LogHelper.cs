using NLog;

namespace Zaldato.CommonLog
{
    /// <summary>
    /// Sealed, so no subclass can change how the shared logger is used.
    /// </summary>
    public sealed class LogHelper
    {
        private static Logger _logger;
    }
}
