using System.Windows.Controls;

namespace Zaldato.Message.Controls
{
    /// <summary>
    /// Base of the cards a message shows inside a conversation; the message is its DataContext.
    /// </summary>
    public class InlineBase : UserControl
    {
    }
}
