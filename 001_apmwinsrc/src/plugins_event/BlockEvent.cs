/*
 * Event sent when the UI thread fails to respond; isUiBlock marks the hang.
 */
using apm_win.src.coreBase;
using Newtonsoft.Json;

namespace apm_win.src.plugins_event
{
    public class BlockEvent : MonitorEvent
    {
        [JsonProperty(PropertyName = "eventTitle")]
        public string eventTitle { get; set; }
        public bool isUiBlock = false;

        /// <summary>
        /// Fixed title string for this event type.
        /// </summary>
        protected override string getTitle()
        {
            return "BlockEvent";
        }
    }
}
