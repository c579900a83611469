using System;
using System.Windows;
using System.Windows.Controls;

namespace Zaldato.CommonControls
{
    public partial class TextBlockEx : TextBlock
    {
        /// <summary>
        /// TbContent is typed object, so content of any type is passed to the handler instead of
        /// Text.
        /// </summary>
        public static readonly DependencyProperty TbContentProperty = DependencyProperty.Register("TbContent", typeof(Object), typeof(TextBlockEx),
                                      new FrameworkPropertyMetadata(default(Object), OnPropertyChanged));
    }
}
