/*
 * A TextBlock that takes its content from TbContent, showing inline elements as they are and any
 * other value as text, and rebuilds its Inlines on each change.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Documents;

namespace Zaldato.CommonControls
{
    public partial class TextBlockEx : TextBlock
    {
        public static readonly DependencyProperty TbContentProperty = DependencyProperty.Register("TbContent", typeof(Object), typeof(TextBlockEx),
                                      new FrameworkPropertyMetadata(default(Object), OnPropertyChanged));

        public object TbContent
        {
            get => GetValue(TbContentProperty);
            set => SetValue(TbContentProperty, value);
        }

        /// <summary>
        /// Inlines are shown as they are; anything else is shown as its text.
        /// </summary>
        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textBlock = (TextBlockEx)d;
            // Cleared first so the new value replaces the old content rather than being appended
            // to it.
            textBlock.Inlines.Clear();
            // A string is not a sequence of Inline objects, so it falls through to the last branch
            // and is shown as its text.
            if (e.NewValue is Inline inline)
                textBlock.Inlines.Add(inline);
            else if (e.NewValue is IEnumerable<Inline> inlines)
                textBlock.Inlines.AddRange(inlines);
            else
                textBlock.Text = e.NewValue?.ToString();
        }
    }
}
