/*
 * Picks a control's visibility from a FileStatusEnum value and a string parameter that names the
 * asking control: Download, Progress or Upload.
 */
using Zaldato.DataModel.Models.Messages;
using System;
using System.Windows;
using System.Windows.Data;

namespace Zaldato.Dispatcher.Converters
{
    public class FileStatusToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The parameter must not be null, because ToString is called on it directly. The value
            // must be a boxed FileStatusEnum.
            string param = parameter.ToString();
            FileStatusEnum status = (FileStatusEnum)value;
            // Download shows for None or Cancel, Progress shows for Downloading or Uploading, and
            // Upload shows only for Processing. Every other pair collapses, including an unknown
            // parameter such as "upload", since the comparison is case-sensitive.
            if (param == "Download" && (status == FileStatusEnum.None || status == FileStatusEnum.Cancel))
            {
                return Visibility.Visible;
            }
            else if (param == "Progress" && (status == FileStatusEnum.Downloading || status == FileStatusEnum.Uploading))
            {
                return Visibility.Visible;
            }
            else if (param == "Upload" && status == FileStatusEnum.Processing)
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
