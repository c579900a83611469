/*
 * Converts values between .NET models and SQLite. It binds statement parameters by position, reads
 * a result row into a name-to-value dictionary, and converts a column's property value to and from
 * its stored form. JSON, enums and fractions each get a special stored form. It also splits a
 * quoted key list for key lookups.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Zaldato.DB.SQLiteDB
{
    public static class SQLiteExtensionMethods
    {
        /// <summary>
        /// Binds the values in order as @p0, @p1, ...
        /// </summary>
        internal static void AddValues(this SQLiteCommand cmd, IList<object> values)
        {
            // A null list binds nothing, which suits statements without parameters.
            if (values == null)
            {
                return;
            }
            for (int i = 0; i < values.Count; i++)
            {
                // Null is bound as DBNull, so the column receives SQL NULL.
                cmd.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
            }
        }

        internal static Dictionary<string, object> ReadRow(this SQLiteDataReader reader)
        {
            // Case-insensitive names let a column be found whatever case SQLite reports it in.
            var row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < reader.FieldCount; i++)
            {
                object value = reader.GetValue(i);
                // DBNull becomes null, and SetDbValue then leaves the property untouched.
                row[reader.GetName(i)] = value is DBNull ? null : value;
            }
            return row;
        }

        /// <summary>
        /// The column's value of the model as it is stored.
        /// </summary>
        internal static object GetDbValue(this SqliteColumnModel column, object model)
        {
            object value = column.Property.GetValue(model);
            if (value is JToken token)
            {
                // JSON values are stored as compact text and parsed back by SetDbValue.
                return token.ToString(Formatting.None);
            }
            if (value is Enum)
            {
                // Enums are stored as their numeric value, which matches the Integer column type
                // they get.
                return Convert.ToInt64(value);
            }
            if (value is double || value is float || value is decimal)
            {
                // Fractions are stored as invariant-culture text such as "1.5", so the same value
                // reads back under any culture.
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            return value;
        }

        /// <summary>
        /// Sets the column's property of the model from a stored value; null leaves the default.
        /// </summary>
        internal static void SetDbValue(this SqliteColumnModel column, object model, object value)
        {
            if (value == null)
            {
                // The property keeps whatever value the model's constructor gave it.
                return;
            }
            // Nullable properties are unwrapped, so an int? column converts as an int.
            Type type = Nullable.GetUnderlyingType(column.Property.PropertyType) ?? column.Property.PropertyType;
            object converted;
            if (typeof(JToken).IsAssignableFrom(type))
            {
                converted = JToken.Parse(value.ToString());
            }
            else if (type.IsEnum)
            {
                // The stored number selects the enum member; for example, 2 gives the member whose
                // value is 2.
                converted = Enum.ToObject(type, Convert.ToInt64(value));
            }
            else if (type == typeof(bool))
            {
                // Any nonzero stored integer reads back as true.
                converted = Convert.ToInt64(value) != 0;
            }
            else
            {
                // The remaining cases include text to double, for example "1.5" to 1.5, and the
                // stored 64-bit integer to a narrower int.
                converted = Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            column.Property.SetValue(model, converted);
        }

        /// <summary>
        /// Splits a list of quoted SQL literals, e.g. 'a','b''c', into its values a and b'c.
        /// </summary>
        internal static List<string> SplitQuotedList(this string list)
        {
            var values = new List<string>();
            // The pattern matches a quote, then any run of characters in which a doubled quote
            // counts as one, then a closing quote. Commas and spaces outside the quotes are
            // ignored, and null or unquoted input gives an empty list.
            foreach (Match m in Regex.Matches(list ?? string.Empty, "'((?:[^']|'')*)'"))
            {
                // For example, "'x''y', 'z'" yields x'y and z.
                values.Add(m.Groups[1].Value.Replace("''", "'"));
            }
            return values;
        }
    }
}
