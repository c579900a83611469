/*
 * Shows an element when the bound text contains the name of a media, call, call log or group call
 * kind, and collapses it otherwise.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Data;

namespace Zaldato.Dispatcher.Converters
{
    public class ShowLastMessageWithIconConverter : IValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The search is unanchored, so a substring is enough: any text containing photo
            // matches. A null value becomes an empty string and collapses the element.
            var v = Regex.Match(System.Convert.ToString(value), "(photo|audio|video|sticker|inACall|missedCall|callLog_|groupCall_)");

            return v.Success ? Visibility.Visible : Visibility.Collapsed;
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
