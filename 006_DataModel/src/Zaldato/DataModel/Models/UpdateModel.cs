/*
 * Update notice parsed from server JSON. Json.NET writes the server keys into private fields
 * through their JsonProperty attributes, and public getters expose them read-only. After
 * deserialization only IsPush can change; it is excluded from JSON and set by the caller. Button
 * captions come in a nested object that is filled the same way.
 */
using Newtonsoft.Json;

namespace Zaldato.DataModel.Models
{
    public class UpdateModel
    {
        [JsonProperty(PropertyName = "message")]
        private string message;
        /// <summary>
        /// Not part of the JSON; it stays false after deserialization until code sets it.
        /// </summary>
        [JsonIgnore]
        public bool IsPush { get; set; }
        [JsonProperty(PropertyName = "title")]
        private string title;
        [JsonProperty(PropertyName = "upgrade_reason")]
        private string upgradeReason;
        [JsonProperty(PropertyName = "key")]
        private string key;
        /// <summary>
        /// A missing allow_dismiss key leaves this false.
        /// </summary>
        [JsonProperty(PropertyName = "allow_dismiss")]
        private bool allowDismiss;
        [JsonProperty(PropertyName = "url")]
        private string url;
        [JsonProperty(PropertyName = "version")]
        private string version;
        /// <summary>
        /// Nested button_text object; it stays null when the key is absent.
        /// </summary>
        [JsonProperty(PropertyName = "button_text")]
        private ButtonTextModel buttonText;
        public string Message
        {
            get
            {
                return message;
            }
        }

        public string Title
        {
            get
            {
                return title;
            }
        }

        public string UpgradeReason
        {
            get
            {
                return upgradeReason;
            }
        }

        public string Key
        {
            get
            {
                return key;
            }
        }

        public bool AllowDismiss
        {
            get
            {
                return allowDismiss;
            }
        }

        public string Url
        {
            get
            {
                return url;
            }
        }

        public string Version
        {
            get
            {
                return version;
            }
        }

        public ButtonTextModel ButtonText
        {
            get
            {
                return buttonText;
            }
        }

        /// <summary>
        /// Holds the update and cancel button captions, filled through private fields just like the
        /// outer class.
        /// </summary>
        public class ButtonTextModel
        {
            [JsonProperty(PropertyName = "update")]
            private string update;
            [JsonProperty(PropertyName = "cancel")]
            private string cancel;
            public string Update
            {
                get
                {
                    return this.update;
                }
            }

            public string Cancel
            {
                get
                {
                    return this.cancel;
                }
            }
        }
    }
}
