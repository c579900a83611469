/*
 * Maps a double to a Point whose two coordinates both equal value times Scale, and maps back by
 * dividing X by Scale.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Zaldato.Dispatcher.Converters
{
    public class DoubleToPointConverter : IValueConverter
    {
        public Double Scale { get; set; }

        public DoubleToPointConverter()
        {
            // The default of 1 makes both directions identity. With Scale 2, the value 3 becomes
            // (6,6), and (6,6) converts back to 3.
            Scale = 1;
        }

        #region IValueConverter Members

        public virtual object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The direct cast needs a boxed Double, so an int or a null value throws instead of
            // converting.
            return new Point((Double)value * Scale, (Double)value * Scale);
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return ((Point)value).X / Scale;
        }

        #endregion
    }
}
