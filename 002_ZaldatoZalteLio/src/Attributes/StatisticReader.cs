using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Zaldato.ZalteLio.Models;

namespace Zaldato.ZalteLio.Attributes
{
    /// <summary>
    /// Reads ZensalioDataStatistic in all its spellings: event id of a type, field keys and
    /// values of an object, value label of an enum member.
    /// </summary>
    internal static class StatisticReader
    {
        private static ZensalioDataStatisticAttribute Of(MemberInfo member)
        {
            return member.GetCustomAttribute<ZensalioDataStatisticAttribute>(true);
        }

        /// <summary>
        /// The event id of the nearest class in the hierarchy that names one.
        /// </summary>
        internal static string GetEventId(Type type)
        {
            for (; type != null; type = type.BaseType)
            {
                var attribute = type.GetCustomAttribute<ZensalioDataStatisticAttribute>(false);
                if (attribute != null && attribute.EventId != null) return attribute.EventId;
            }
            return null;
        }

        /// <summary>
        /// Field key to value of every marked property. A model value is reported as its event
        /// name under the key, and its own fields are merged in.
        /// </summary>
        internal static Dictionary<string, string> GetFields(object item)
        {
            var fields = new Dictionary<string, string>();
            AddFields(item, fields, true);
            return fields;
        }

        private static void AddFields(object item, Dictionary<string, string> fields, bool own)
        {
            foreach (var property in item.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var attribute = Of(property);
                if (attribute == null || property.GetIndexParameters().Length > 0) continue;
                object value = property.GetValue(item);
                if (value is BaseModel model)
                {
                    if (!attribute.IsIgnoreAlias && attribute.Key != null)
                        Put(fields, attribute.Key, GetEventId(model.GetType()), own);
                    AddFields(model, fields, false);
                }
                else if (attribute.Key != null && (value != null || !attribute.IgnoreNull))
                {
                    Put(fields, attribute.Key, value == null ? "" : GetLabel(value), own);
                }
            }
        }

        private static void Put(Dictionary<string, string> fields, string key, string value, bool own)
        {
            // Fields of a merged model never replace the event's own fields.
            if (value == null) return;
            if (own) fields[key] = value;
            else fields.TryAdd(key, value);
        }

        /// <summary>
        /// An enum member's label (its name when it has none); other values in invariant form.
        /// </summary>
        internal static string GetLabel(object value)
        {
            if (value is Enum)
            {
                string name = Enum.GetName(value.GetType(), value);
                var member = name == null ? null : value.GetType().GetField(name);
                return (member == null ? null : Of(member)?.Value) ?? value.ToString();
            }
            if (value is bool flag) return flag ? "true" : "false";
            if (value is IFormattable formattable) return formattable.ToString(null, CultureInfo.InvariantCulture);
            return value.ToString();
        }
    }
}
