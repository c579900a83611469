/*
 * Event that carries the mean CPU usage, as a percentage of all cores, over one reporting period.
 */
using apm_win.src.coreBase;
using Newtonsoft.Json;

namespace apm_win.src.plugins_event
{
    public class CpuEvent : MonitorEvent
    {
        [JsonProperty(PropertyName = "eventTitle")]
        public string eventTitle { get; set; }
        /// <summary>
        /// Mean of six ten-second samples, rounded to two decimals.
        /// </summary>
        public double cpuUsagePercent = 0;

        protected override string getTitle()
        {
            return "CpuEvent";
        }
    }
}
