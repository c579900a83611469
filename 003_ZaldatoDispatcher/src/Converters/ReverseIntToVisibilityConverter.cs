/*
 * Shows an element unless the bound integer differs from the configured True value.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Zaldato.Dispatcher.Converters
{
    public class ReverseIntToVisibilityConverter : IValueConverter
	{
		public int True { get; set; }

        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Only a boxed int can hide the element. A null value, or any other type such as a
			// long, leaves it Visible.
			return value is int && ((int)value) != True ? Visibility.Collapsed : Visibility.Visible;
		}

		public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
