using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Zaldato.CommonControls
{
    /// <summary>
    /// Adds no members and keeps the inherited style key typeof(ZaldatoButton).
    /// </summary>
    public class BorderlessButton : ZaldatoButton
    {
    }
}
