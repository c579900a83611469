/*
 * Empty subclass closing BooleanConverterBase over Uri; adds no behaviour itself.
 */
using System;

namespace Zaldato.Dispatcher.Converters
{
    public class BooleanToUriConverter : BooleanConverterBase<Uri>
    {
    }
}
