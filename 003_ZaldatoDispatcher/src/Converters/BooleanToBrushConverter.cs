/*
 * Declares two empty converters that only close the generic bases over Brush; all behaviour lives
 * in those bases.
 */
using System.Windows.Media;

namespace Zaldato.Dispatcher.Converters
{
    public class BooleanToBrushConverter : BooleanConverterBase<System.Windows.Media.Brush>
    {
    }

    public class IsNullToBrushConverter : IsNullConverterBase<System.Windows.Media.Brush>
    {
    }
}
