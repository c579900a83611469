/*
 * Shows an element only when the bound int is strictly greater than the settable Value threshold,
 * which defaults to 0.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace Zaldato.Dispatcher.Converters
{
    public class IntGreaterThanToVisibilityConverter : IValueConverter
    {

        public int Value { get; set; }

        #region IValueConverter Members

        public virtual object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A value that is not a boxed int, such as null or a long, collapses. With Value 0,
            // the value 1 gives Visible and 0 gives Collapsed.
            return value is int && (int)value > Value ? Visibility.Visible : Visibility.Collapsed;
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
