/*
 * Empty subclass closing BooleanConverterBase over Double; adds no behaviour itself.
 */
using System;
using System.Windows;

namespace Zaldato.Dispatcher.Converters
{
    public class BooleanToDoubleConverter : BooleanConverterBase<Double>
    {
    }
}
