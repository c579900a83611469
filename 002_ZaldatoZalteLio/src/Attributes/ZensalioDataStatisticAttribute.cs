using System;

namespace Zaldato.ZalteLio.Attributes
{
    /// <summary>
    /// Statistics mapping. On a module or model class it gives the event id, on a property the
    /// field key, on an enum member the value label. The code spells each idea several ways:
    /// event id = 1st positional / eventName / eventId / Event / EventId; field key = 2nd
    /// positional / field / Key / AliasName / param_name; value label = 3rd positional / name /
    /// Value / param_value. StatisticReader reads them.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
    public class ZensalioDataStatisticAttribute : Attribute
    {
        /// <param name="eventName">event id</param>
        /// <param name="field">field key</param>
        /// <param name="name">value label</param>
        /// <param name="ignoreNull">leave the field out while its value is null</param>
        /// <param name="shortName">short form of the value label</param>
        public ZensalioDataStatisticAttribute(string eventName = null, string field = null, string name = null,
            bool ignoreNull = false, string shortName = null)
        {
            EventId = eventName;
            Key = field;
            Value = name;
            IgnoreNull = ignoreNull;
            ShortName = shortName;
        }

        public ZensalioDataStatisticAttribute(string eventId, bool isMajor)
        {
            EventId = eventId;
            IsMajor = isMajor;
        }

        public string EventId { get; set; }

        public string Event { get { return EventId; } set { EventId = value; } }

        public string Key { get; set; }

        public string AliasName { get { return Key; } set { Key = value; } }

        public string param_name { get { return Key; } set { Key = value; } }

        public string Value { get; set; }

        public string param_value { get { return Value; } set { Value = value; } }

        public bool IsMajor { get; } = true;

        public bool IgnoreNull { get; set; }

        public string ShortName { get; set; }

        /// <summary>
        /// The property holds a model whose fields are merged into the event without a key of
        /// their own.
        /// </summary>
        public bool IsIgnoreAlias { get; set; }
    }
}
