/*
 * A circular progress indicator built on RangeBase and drawn entirely in OnRender. Changes to
 * Value, Minimum and Maximum arrive through the RangeBase overrides, and changes to
 * CircleThickness through its own callback. Each one only invalidates the visual, so the next
 * render recomputes the ring and the arc from the current values.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Zaldato.CommonControls
{
    public partial class ProgressCircle : RangeBase
    {
        public static readonly DependencyProperty CircleThicknessProperty = DependencyProperty.Register("CircleThickness", typeof(uint), typeof(ProgressCircle),
                                                  new FrameworkPropertyMetadata(default(uint), OnPropertyChanged));

        public uint CircleThickness
        {
            get => (uint)GetValue(CircleThicknessProperty);
            set => SetValue(CircleThicknessProperty, value);
        }

        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ProgressCircle)d).InvalidateVisual();
        }

        protected override void OnValueChanged(double oldValue, double newValue)
        {
            base.OnValueChanged(oldValue, newValue);
            InvalidateVisual();
        }

        protected override void OnMinimumChanged(double oldMinimum, double newMinimum)
        {
            base.OnMinimumChanged(oldMinimum, newMinimum);
            InvalidateVisual();
        }

        protected override void OnMaximumChanged(double oldMaximum, double newMaximum)
        {
            base.OnMaximumChanged(oldMaximum, newMaximum);
            InvalidateVisual();
        }

        /// <summary>
        /// Draws the ring in Background and, clockwise from the top, the arc for Value in
        /// Foreground, both CircleThickness wide.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            double thickness = CircleThickness;
            // The thickness is subtracted so the centred stroke stays within the smaller side.
            // Example: 100 by 80 with thickness 10 gives radius 35, so the outer edge lies 40 from
            // the centre.
            double radius = (Math.Min(ActualWidth, ActualHeight) - thickness) / 2;
            // Nothing is drawn at all, ring included, when the thickness is 0 or the element is
            // too small for it.
            if (thickness <= 0 || radius <= 0)
                return;

            var center = new Point(ActualWidth / 2, ActualHeight / 2);
            drawingContext.DrawEllipse(null, new Pen(Background, thickness), center, radius, radius);

            double range = Maximum - Minimum;
            // A range of zero or less counts as no progress. Example: Minimum 0, Maximum 200 and
            // Value 50 give 0.25.
            double ratio = range > 0 ? (Value - Minimum) / range : 0;
            if (ratio <= 0)
                return;
            var pen = new Pen(Foreground, thickness);
            // A full ellipse is drawn for complete progress, since an arc whose start and end
            // coincide would draw nothing.
            if (ratio >= 1)
            {
                drawingContext.DrawEllipse(null, pen, center, radius, radius);
                return;
            }
            double angle = ratio * 2 * Math.PI;
            var start = new Point(center.X, center.Y - radius);
            // The angle is measured clockwise from the top. Example: ratio 0.25 gives angle π/2,
            // so the arc ends at the rightmost point (centre X + radius, centre Y).
            var end = new Point(center.X + radius * Math.Sin(angle), center.Y - radius * Math.Cos(angle));
            var figure = new PathFigure { StartPoint = start };
            // isLargeArc is set past half, so arcs longer than 180 degrees go the long way round
            // the circle.
            figure.Segments.Add(new ArcSegment(end, new Size(radius, radius), 0, ratio > 0.5, SweepDirection.Clockwise, true));
            drawingContext.DrawGeometry(null, pen, new PathGeometry(new[] { figure }));
        }
    }
}
