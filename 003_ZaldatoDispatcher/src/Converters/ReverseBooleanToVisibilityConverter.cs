/*
 * Passes Collapsed and then Visible, in that order, to the shared boolean converter base as its
 * two outcomes.
 */
using System.Windows;
namespace Zaldato.Dispatcher.Converters
{
    public class ReverseBooleanToVisibilityConverter : BooleanConverterBase<System.Windows.Visibility>
    {
        public ReverseBooleanToVisibilityConverter() : base(Visibility.Collapsed, Visibility.Visible)
        {
        }
    }
}
