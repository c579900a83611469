/*
 * Shows or collapses an element according to whether the bound value's text is empty. The
 * converter parameter can reverse that mapping.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Zaldato.Dispatcher.Converters
{
    public class StringToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var str = System.Convert.ToString(value);
            // A parameter that parses as true reverses the mapping. A non-boolean string such as
            // yes makes Convert.ToBoolean throw.
            var param = parameter != null && System.Convert.ToBoolean(parameter);
            var whenStrIsNull = param ? Visibility.Visible : Visibility.Collapsed;
            var whenStrIsNotNull = param ? Visibility.Collapsed : Visibility.Visible;

            // A null value converts to an empty string, so null and empty both take the
            // whenStrIsNull result.
            return string.IsNullOrEmpty(str) ? whenStrIsNull : whenStrIsNotNull;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
