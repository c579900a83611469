/*
 * Adds a fixed Addition to a bound double and clamps the sum from below at MinValue.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Zaldato.Dispatcher.Converters
{
    public class SumDoubleConverter : IValueConverter
    {
        public double Addition { get; set; }

        public double MinValue { get; set; }

        public SumDoubleConverter()
        {
            // Double.MinValue leaves the clamp with no effect until MinValue is set.
            MinValue = Double.MinValue;
        }

        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // For example, 10 with an Addition of -16 and a MinValue of 0 gives 0. A value that is
            // not a double throws on the cast.
            return Math.Max((double)value + Addition, MinValue);
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
