/*
 * Two Visibility converters that differ only in the pair they hand to BooleanConverterBase: both
 * pass Visible first, then either Hidden, which keeps the element's layout space, or Collapsed,
 * which frees it.
 */
using System.Windows;

namespace Zaldato.Dispatcher.Converters
{
    public class BooleanToVisibilityHiddenConverter : BooleanConverterBase<Visibility>
    {
        public BooleanToVisibilityHiddenConverter()
            : base(Visibility.Visible, Visibility.Hidden)
        {
        }
    }

    public class BoolVisibilityCollapsedConverter : BooleanConverterBase<Visibility>
    {
        public BoolVisibilityCollapsedConverter()
            : base(Visibility.Visible, Visibility.Collapsed)
        {
        }
    }
}
