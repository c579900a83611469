/*
 * Extends the SharpVectors SvgViewbox with a Source that accepts a Uri or a string, and with a
 * Brush that recolours the loaded drawing. Both properties share one callback. A Source change is
 * forwarded to the base viewer's Source, and then, whenever Brush is set, Paint walks the drawing
 * tree and replaces its fills.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Zaldato.CommonControls
{
    public partial class SvgViewboxEx : SharpVectors.Converters.SvgViewbox
    {
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(object), typeof(SvgViewboxEx),
                                       new FrameworkPropertyMetadata(default(Object), OnPropertyChanged));
        public static readonly DependencyProperty BrushProperty = DependencyProperty.Register("Brush", typeof(Brush), typeof(SvgViewboxEx),
                                      new FrameworkPropertyMetadata(default(Brush), OnPropertyChanged));

        /// <summary>
        /// Hides the base Source. The cast in the callback is what reaches the base viewer's own
        /// property.
        /// </summary>
        public new object Source
        {
            get => GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public Brush Brush
        {
            get => (Brush)GetValue(BrushProperty);
            set => SetValue(BrushProperty, value);
        }

        /// <summary>
        /// Hands a Uri or a uri string to the viewer, then paints every filled shape of the drawing
        /// with Brush when one is set.
        /// </summary>
        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewbox = (SvgViewboxEx)d;
            // A non-empty string becomes a relative-or-absolute Uri, which throws
            // UriFormatException if malformed. Other values, the empty string included, give null.
            if (e.Property == SourceProperty)
                ((SharpVectors.Converters.SvgViewbox)viewbox).Source = e.NewValue as Uri
                    ?? (e.NewValue is string text && text.Length > 0 ? new Uri(text, UriKind.RelativeOrAbsolute) : null);
            // Runs on a Brush change and on a Source change alike, and acts on whatever Drawing
            // the viewer holds at that moment.
            if (viewbox.Brush != null)
                Paint(viewbox.Drawing, viewbox.Brush);
        }

        private static void Paint(Drawing drawing, Brush brush)
        {
            if (drawing is DrawingGroup group)
            {
                foreach (var child in group.Children)
                    Paint(child, brush);
            }
            else if (drawing is GeometryDrawing geometry && geometry.Brush != null)
            {
                // Only shapes that already have a fill are changed, so outlines and unfilled
                // shapes keep their look.
                geometry.Brush = brush;
            }
        }
    }
}
