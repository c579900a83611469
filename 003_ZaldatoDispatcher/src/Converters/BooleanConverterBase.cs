using System;
using System.Globalization;
using System.Windows.Data;

namespace Zaldato.Dispatcher.Converters
{
    /// <summary>
    /// Maps true to True and anything else to False; XAML sets both through the properties.
    /// </summary>
    public class BooleanConverterBase<T> : IValueConverter
    {
        public BooleanConverterBase()
        {
        }

        public BooleanConverterBase(T trueValue, T falseValue)
        {
            True = trueValue;
            False = falseValue;
        }

        public T True { get; set; }

        public T False { get; set; }

        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool && (bool)value ? True : False;
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Equals(value, True);
        }
    }

    /// <summary>
    /// Maps null to Null and any other value to NotNull.
    /// </summary>
    public class IsNullConverterBase<T> : IValueConverter
    {
        public T Null { get; set; }

        public T NotNull { get; set; }

        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null ? Null : NotNull;
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
