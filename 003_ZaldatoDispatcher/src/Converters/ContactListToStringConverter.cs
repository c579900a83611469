/*
 * Turns a sequence of ChaterModel into one comma-separated line holding the first word of each
 * chat target's alias, such as "Ann, Bob". The conversion is one-way: ConvertBack throws
 * NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Data;
using Zaldato.DataModel.Models;

namespace Zaldato.Dispatcher.Converters
{
    public class ContactListToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Count() walks the sequence once and the loop walks it again. A value that is not
            // such a sequence, or an empty one, gives an empty string.
            if (value is IEnumerable<ChaterModel> persons && persons.Count() > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (var person in persons)
                {
                    // Null entries and empty aliases are skipped, and they add no separator.
                    if (person != null && !string.IsNullOrEmpty(person.ChatTarget.Alias))
                    {
                        string alias = person.ChatTarget.Alias;
                        // Only the text before the first space is kept, so "Ann Lee" becomes
                        // "Ann".
                        if (alias.Contains(" "))
                        {
                            alias = alias.Substring(0, alias.IndexOf(" "));
                        }

                        // The separator goes before every kept alias except the first, so there is
                        // no trailing comma.
                        if (sb.Length > 0)
                        {
                            sb.Append(", ");
                        }

                        sb.Append(alias);
                    }
                }

                return sb.ToString();
            }

            return String.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
