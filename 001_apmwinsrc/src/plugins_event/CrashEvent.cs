/*
 * Data record for one crash, managed or native, sent to event handlers; ManagedCrashPlugins can
 * also store it to file.
 */
using apm_win.src.coreBase;
using Newtonsoft.Json;

namespace apm_win.src.plugins_event
{
    public class CrashEvent : MonitorEvent
    {
        [JsonProperty(PropertyName = "eventTitle")]
        public string eventTitle { get; set; }
        public string crashType { get; set; }
        public string crashMessage { get; set; }
        public string crashThreadStack { get; set; }
        public string crashExceptionName { get; set; }
        public string crashTime { get; set; }
        public string crashSource { get; set; }
        public string crashMethod { get; set; }
        public string crashTag { get; set; }
        /// <summary>
        /// Holds the string "true" or "false"; "true" turns on per-tag throttling in reportCrash.
        /// </summary>
        public string isCatchException { get; set; }
        /// <summary>
        /// Set only for native crashes, from the dump file time.
        /// </summary>
        public string dmpFileCreateTime { get; set; }
        public string crashReportSource { get; set; }
        /// <summary>
        /// Memory fields are whole mebibytes copied from
        /// ProcessMemoryDetectorPlugin.GetMemoryEvent.
        /// </summary>
        public double virtualMemory { get; set; }
        public double peakvirtualMemory { get; set; }
        public double workingSet { get; set; }
        public double peakWorkingSet { get; set; }
        public double privateMemory { get; set; }
        public double pageMemory { get; set; }
        public double peakPageMemory { get; set; }

        protected override string getTitle()
        {
            return "CrashEvent";
        }
    }
}
