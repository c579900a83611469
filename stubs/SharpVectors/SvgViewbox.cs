// Stand-in for SharpVectors' SvgViewbox (the package is not served here). SVG rendering is a plain
// stand-in: the Viewbox shows an empty drawing (nothing) for any Source.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SharpVectors.Converters
{
    public class SvgViewbox : Viewbox
    {
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(Uri), typeof(SvgViewbox),
                                       new FrameworkPropertyMetadata(null));

        public SvgViewbox()
        {
            Drawing = new DrawingGroup();
            Child = new Image { Source = new DrawingImage(Drawing) };
        }

        public Uri Source
        {
            get => (Uri)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        /// <summary>
        /// The drawing the SVG was converted to; the stand-in converts nothing, so it stays empty.
        /// </summary>
        public DrawingGroup Drawing { get; private set; }
    }
}
