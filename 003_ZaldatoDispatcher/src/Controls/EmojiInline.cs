using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Zaldato.Dispatcher.Controls
{
    /// <summary>
    /// An emoji inside a text: its picture in a container panel, standing for the emoji's text.
    /// </summary>
    public class EmojiInline : InlineUIContainer
    {
        private readonly Panel container;

        public EmojiInline(Panel container, string emoji) : base(container)
        {
            this.container = container;
        }

        public void ChildAdd(UIElement child)
        {
            container.Children.Add(child);
        }
    }
}
