using System;
using Newtonsoft.Json;

namespace Zaldato.CommonHelper
{
    /// <summary>
    /// Writes an enum as its lower-case name and reads a name in any case; a missing or unknown
    /// name reads as the enum's zero value.
    /// </summary>
    public class LowercaseEnumConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType.IsEnum;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(value.ToString().ToLowerInvariant());
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            object result;
            string text = reader.Value == null ? null : reader.Value.ToString();
            if (!string.IsNullOrEmpty(text) && Enum.TryParse(objectType, text, true, out result))
                return result;
            return Activator.CreateInstance(objectType);
        }
    }
}
