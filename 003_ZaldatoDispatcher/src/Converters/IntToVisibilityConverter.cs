/*
 * Collapses an element when the bound number equals the False property and shows it otherwise. The
 * parameter decides whether the value is read as a double or as an int.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Zaldato.Dispatcher.Converters
{
    public class IntToVisibilityConverter : IValueConverter
    {
        public int False { get; set; }

        #region IValueConverter Members

        public virtual object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A parameter such as "True" is parsed by Convert.ToBoolean. When it is true, the
            // value must be a boxed double, because the cast unboxes it directly.
            if (parameter != null && System.Convert.ToBoolean(parameter))
            {
                return (double)value != False ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                // Without a true parameter, any value that is not an int collapses. With False 0,
                // the value 5 shows and 0 collapses.
                return value is int && (int)value != False ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
