using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Zaldato.CommonControls
{
    /// <summary>
    /// Adds no members and keeps the inherited default style key, typeof(ZaldatoButton).
    /// </summary>
    public class FilledButton : ZaldatoButton
    {
    }
}
