/*
 * Scales a bound number by Rate and clamps the result from below at MinValue.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Zaldato.Dispatcher.Converters
{
    public class PercentageConverter : IValueConverter
    {
        /// <summary>
        /// MinValue defaults to 0, so a negative product comes back as 0 unless the floor is set.
        /// </summary>
        public double MinValue { get; set; }

        public double Rate { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // For example, 500 with a Rate of 0.3 gives 150; a null value converts to 0 first.
            var convertedValue = System.Convert.ToDouble(value) * Rate;
            return Math.Max(MinValue, convertedValue);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
