/*
 * Holds static, process-wide debug settings: a channel index, text fields for encodings and
 * intervals, and flags for simulating exceptions. Values live only in memory, are shared by every
 * reader and have no locking.
 */
namespace Zaldato.Dispatcher.DebugTools
{
    public class DebugToolData
    {
        public static int ChannelSelectedIndex { get; set; } = 0;

        public static string WantSupportEncodings { get; set; }

        public static string CheckVersionInterval { get; set; }
        public static string ShowUpdateWindowInterval { get; set; }

        public static bool SimulateStartMmException { get; set; } = false;

        public static bool SimulateTranscodeException { get; set; } = false;
        public static bool SimulateDiskFullException { get; set; } = false;
        public static bool SimulateGeneralException { get; set; } = false;

        public static bool ShowCallWindowSizeInfo { get; set; } = false;

        /// <summary>
        /// SimulateNone starts true while each specific simulation flag starts false.
        /// </summary>
        public static bool SimulateNone { get; set; } = true;
    }
}
