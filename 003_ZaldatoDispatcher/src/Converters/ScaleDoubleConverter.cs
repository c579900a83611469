/*
 * Multiplies a bound double by Scale, can round or floor the product, and then clamps the result
 * from below at MinValue.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Zaldato.Dispatcher.Converters
{
    public class ScaleDoubleConverter : IValueConverter
    {
        public double Scale { get; set; }

        /// <summary>
        /// -1 to no round
        /// 0 for floor value
        /// Otherwise, round result with NumberOfDecimalPlaces= to Precision
        /// </summary>
        public int Precision { get; set; }

        public double MinValue { get; set; }

        public ScaleDoubleConverter()
        {
            // These defaults turn off rounding, and Double.MinValue turns off the clamp, because
            // no result is below it.
            Precision = -1;
            MinValue = Double.MinValue;
        }

        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The direct cast needs a boxed double, so an int or a null value throws.
            var convertedValue = (double)value * Scale;
            if (Precision != -1)
            {
                // Precision 0 returns the floor straight away and skips the MinValue clamp. For
                // example, 2.7 with a Scale of 2 gives 5.
                if (Precision == 0)
                    return Math.Floor(convertedValue);
                // Math.Round rounds midpoint values to the even digit by default, so 2.25 rounds
                // to 2.2 at one decimal place.
                convertedValue = Math.Round(convertedValue, Precision);
            }
            return Math.Max(MinValue, convertedValue);
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
