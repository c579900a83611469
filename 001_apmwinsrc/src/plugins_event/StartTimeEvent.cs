/*
 * Event that carries the app's startup duration.
 */
using apm_win.src.coreBase;
using Newtonsoft.Json;

namespace apm_win.src.plugins_event
{
    public class StartTimeEvent : MonitorEvent
    {
        [JsonProperty(PropertyName = "eventTitle")]
        public string eventTitle { get; set; }

        /// <summary>
        /// Milliseconds from process start to the first window render, rounded to two decimals.
        /// </summary>
        public double startTime = 0;

        protected override string getTitle()
        {
            return "StartTimeEvent";
        }
    }
}
