/*
 * Process memory snapshot sent on each memory sample, with values in whole mebibytes as
 * ProcessMemoryDetectorPlugin computes them.
 */
using apm_win.src.coreBase;
using Newtonsoft.Json;

namespace apm_win.src.plugins_event
{
    public class MemoryEvent : MonitorEvent
    {
        [JsonProperty(PropertyName = "eventTitle")]
        public string eventTitle { get; set; }
        /// <summary>
        /// The zero defaults remain when reading the counters fails in GetMemoryEvent.
        /// </summary>
        public double virtualMemory = 0;
        public double peakvirtualMemory = 0;
        public double workingSet = 0;
        public double peakWorkingSet = 0;
        public double privateMemory = 0;
        public double pageMemory = 0;
        public double peakPageMemory = 0;

        protected override string getTitle()
        {
            return "MemoryEvent";
        }
    }
}
