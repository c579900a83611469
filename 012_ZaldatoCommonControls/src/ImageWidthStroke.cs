using System;
using System.Windows;
using System.Windows.Media;

namespace Zaldato.CommonControls
{
    public partial class ImageWidthStroke : FrameworkElement
    {
        /// <summary>
        /// Every property here shares OnPropertyChanged, so a change to corner radius, stroke,
        /// brush or image goes through the same handler. The default of 0 gives square corners and
        /// no stroke.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(Double), typeof(ImageWidthStroke),
                                                     new FrameworkPropertyMetadata(0d, OnPropertyChanged));
        public static readonly DependencyProperty StrokeThicknessProperty = DependencyProperty.Register("StrokeThickness", typeof(Double), typeof(ImageWidthStroke),
                                                     new FrameworkPropertyMetadata(0d, OnPropertyChanged));
        public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register("Stroke", typeof(Brush), typeof(ImageWidthStroke),
                                                   new FrameworkPropertyMetadata(default(Brush), OnPropertyChanged));
        public static readonly DependencyProperty ImageSourceProperty = DependencyProperty.Register("ImageSource", typeof(ImageSource), typeof(ImageWidthStroke),
                                                  new FrameworkPropertyMetadata(null, OnPropertyChanged));
        /// <summary>
        /// The pen and image brush are cached per instance instead of being built on each render.
        /// </summary>
        private Pen _pen;
        private ImageBrush _ib;
    }
}
