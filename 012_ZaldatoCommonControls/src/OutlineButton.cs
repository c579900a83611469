using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Zaldato.CommonControls
{
    /// <summary>
    /// Adds no members and inherits the default style key typeof(ZaldatoButton).
    /// </summary>
    public class OutlineButton : ZaldatoButton
    {
    }
}
