/*
 * Draws an image filling a rounded rectangle, with an optional outline, straight onto a bare
 * FrameworkElement that has no template. The four dependency properties share one change callback.
 * It clears whichever cached Pen or ImageBrush the changed property feeds, then invalidates the
 * visual. OnRender rebuilds any missing cache from the current values before drawing, and the
 * cached objects are reused across renders until a related property changes.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Zaldato.CommonControls
{
    public partial class ImageWidthStroke : FrameworkElement
    {
        /// <summary>
        /// One value serves as both the X and Y corner radius. It has no cache, so changing it only
        /// triggers a redraw.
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
        /// Built on demand in OnRender. It stays null while Stroke is null or StrokeThickness is 0
        /// or less, and then no outline is drawn and no inset is applied.
        /// </summary>
        private Pen _pen;
        /// <summary>
        /// Built on demand from ImageSource with UniformToFill, so the image covers the whole
        /// rectangle and is cropped rather than letterboxed.
        /// </summary>
        private ImageBrush _imageBrush;

        public double CornerRadius
        {
            get => (double)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public double StrokeThickness
        {
            get => (double)GetValue(StrokeThicknessProperty);
            set => SetValue(StrokeThicknessProperty, value);
        }

        public Brush Stroke
        {
            get => (Brush)GetValue(StrokeProperty);
            set => SetValue(StrokeProperty, value);
        }

        public ImageSource ImageSource
        {
            get => (ImageSource)GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }

        /// <summary>
        /// Drops the cached pen or brush that the changed property feeds and redraws.
        /// </summary>
        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ImageWidthStroke)d;
            if (e.Property == StrokeProperty || e.Property == StrokeThicknessProperty)
                control._pen = null;
            if (e.Property == ImageSourceProperty)
                control._imageBrush = null;
            control.InvalidateVisual();
        }

        /// <summary>
        /// Draws the image filling a rounded rectangle, with the stroke around it inside the bounds.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            if (_imageBrush == null && ImageSource != null)
                _imageBrush = new ImageBrush(ImageSource) { Stretch = Stretch.UniformToFill };
            if (_pen == null && Stroke != null && StrokeThickness > 0)
                _pen = new Pen(Stroke, StrokeThickness);

            // A pen's stroke is centred on the shape's edge, so the rectangle is inset by half the
            // thickness. Example: width 100 and thickness 4 give a rect starting at x 2 that is 96
            // wide, and its stroke spans 0 to 100.
            double half = _pen == null ? 0 : StrokeThickness / 2;
            // Math.Max keeps the size at zero or more when the element is smaller than the stroke,
            // since Rect throws on a negative width or height.
            var rect = new Rect(half, half, Math.Max(0, ActualWidth - half * 2), Math.Max(0, ActualHeight - half * 2));
            drawingContext.DrawRoundedRectangle(_imageBrush, _pen, rect, CornerRadius, CornerRadius);
        }
    }
}
