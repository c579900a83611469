using System;
using System.Reflection;
using Zaldato.CommonLog;
using Zaldato.DataModel.Structs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Zaldato.ChannelNetwork.Helper
{
    /// <summary>
    /// Turns a request's ActionParamer into the JSON data sent to the server: every property that
    /// holds a value, by its name (Str0, Int0, SendModel...), callbacks left out.
    /// </summary>
    internal static class ParamerJson
    {
        private static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            NullValueHandling = NullValueHandling.Ignore,
            // A member that can't be written is left out rather than failing the request.
            Error = (sender, e) => e.ErrorContext.Handled = true
        });

        private static readonly PropertyInfo[] properties = typeof(ActionParamer).GetProperties(BindingFlags.Public | BindingFlags.Instance);

        internal static JObject ToJson(ActionParamer para)
        {
            var data = new JObject();
            foreach (var property in properties)
            {
                if (typeof(Delegate).IsAssignableFrom(property.PropertyType) || property.GetIndexParameters().Length > 0)
                    continue;
                var value = property.GetValue(para);
                if (value == null || (value.GetType().IsValueType && value.Equals(Activator.CreateInstance(value.GetType()))))
                    continue;
                try
                {
                    data[property.Name] = JToken.FromObject(value, serializer);
                }
                catch (Exception ex)
                {
                    LogHelper.Warn(property.Name + " not sent: " + ex.Message);
                }
            }
            return data;
        }
    }
}
