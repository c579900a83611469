using System.Reflection;
using Zaldato.Language.Properties;

namespace Zaldato.Language
{
    public static class AppTools
    {
        /// <summary>
        /// The text of a Resources key; an unknown key is returned as it is.
        /// </summary>
        public static string GetLanguageInfoByKey(string key)
        {
            PropertyInfo property = string.IsNullOrEmpty(key) ? null : typeof(Resources).GetProperty(key, BindingFlags.Public | BindingFlags.Static);
            return property?.GetValue(null) as string ?? key;
        }
    }
}
