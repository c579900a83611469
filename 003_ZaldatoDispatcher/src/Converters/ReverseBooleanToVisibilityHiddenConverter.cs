/*
 * Passes Hidden instead of Collapsed, so the element keeps its layout space while it is not shown.
 */
using System.Windows;
namespace Zaldato.Dispatcher.Converters
{
    public class ReverseBooleanToVisibilityHiddenConverter : BooleanConverterBase<System.Windows.Visibility>
    {
        public ReverseBooleanToVisibilityHiddenConverter() : base(Visibility.Hidden, Visibility.Visible)
        {
        }
    }
}
