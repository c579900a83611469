/*
 * Empty subclass closing BooleanConverterBase over String; adds no behaviour itself.
 */
using System;
using System.Windows;

namespace Zaldato.Dispatcher.Converters
{
    public class BooleanToStringConverter : BooleanConverterBase<String>
    {
    }
}
