/*
 * Hides an element when the bound text contains the name of a media or call message kind. A null
 * value becomes an empty string and stays Visible.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Data;

namespace Zaldato.Dispatcher.Converters
{
	public class ReverseShowLastMessageWithIconConverter : IValueConverter
	{
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// The search is unanchored, so any text that merely contains video, for example, hides
			// the element. The callLog_ and groupCall_ prefixes are not in this pattern.
			var v = Regex.Match(System.Convert.ToString(value), "(photo|audio|video|sticker|inACall|missedCall)");

            return v.Success ? Visibility.Collapsed : Visibility.Visible;
		}

		public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
