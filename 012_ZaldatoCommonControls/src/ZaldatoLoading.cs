/*
 * A Shape that draws its Data geometry and animates it being traced along its length with a dash
 * pattern. Every property change runs OnPropertyChanged. A Data change first measures the
 * flattened path length into _pathLength and PathLength. Restart then stops any running
 * storyboard, resets the dash properties and, while IsActive with a positive length, starts a new
 * storyboard on StrokeDashOffset. When a storyboard with a finite RepeatBehavior ends, the
 * Completed routed event fires.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace Zaldato.CommonControls
{
    public partial class ZaldatoLoading : Shape
    {
        public static readonly DependencyProperty DataProperty = DependencyProperty.Register("Data", typeof(Geometry), typeof(ZaldatoLoading),
                                    new FrameworkPropertyMetadata(default(Geometry), OnPropertyChanged));
        /// <summary>
        /// Registered without a callback and written from Data. Restart uses only _pathLength, so
        /// setting PathLength from outside does not change the animation.
        /// </summary>
        public static readonly DependencyProperty PathLengthProperty = DependencyProperty.Register("PathLength", typeof(double), typeof(ZaldatoLoading));
        public static readonly DependencyProperty DurationProperty = DependencyProperty.Register("Duration", typeof(Duration), typeof(ZaldatoLoading),
                                      new FrameworkPropertyMetadata(new Duration(TimeSpan.FromMilliseconds(1400)), OnPropertyChanged));
        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register("IsActive", typeof(Boolean), typeof(ZaldatoLoading),
                                        new FrameworkPropertyMetadata(false, OnPropertyChanged));
        public static readonly DependencyProperty RepeatBehaviorProperty = DependencyProperty.Register("RepeatBehavior", typeof(RepeatBehavior), typeof(ZaldatoLoading),
                                        new FrameworkPropertyMetadata(RepeatBehavior.Forever, OnPropertyChanged));


        /// <summary>
        /// Direct routing: only handlers attached to this element itself receive it.
        /// </summary>
        public static readonly RoutedEvent CompletedEvent = EventManager.RegisterRoutedEvent("Completed", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(ZaldatoLoading));
        /// <summary>
        /// A single boxed zero reused for every reset of the dash offset.
        /// </summary>
        private static object Double0Box = 0d;
        private Storyboard _storyboard;
        private Double _pathLength;
        /// <summary>
        /// True from Begin until the storyboard completes or Restart stops it, and guards the Stop
        /// call so it only targets a storyboard that exists.
        /// </summary>
        private bool isPlaying = false;

        public Geometry Data
        {
            get => (Geometry)GetValue(DataProperty);
            set => SetValue(DataProperty, value);
        }

        public double PathLength
        {
            get => (double)GetValue(PathLengthProperty);
            set => SetValue(PathLengthProperty, value);
        }

        public Duration Duration
        {
            get => (Duration)GetValue(DurationProperty);
            set => SetValue(DurationProperty, value);
        }

        public bool IsActive
        {
            get => (bool)GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }

        public RepeatBehavior RepeatBehavior
        {
            get => (RepeatBehavior)GetValue(RepeatBehaviorProperty);
            set => SetValue(RepeatBehaviorProperty, value);
        }

        public event RoutedEventHandler Completed
        {
            add => AddHandler(CompletedEvent, value);
            remove => RemoveHandler(CompletedEvent, value);
        }

        /// <summary>
        /// Null Data gives an empty geometry, so the shape draws nothing.
        /// </summary>
        protected override Geometry DefiningGeometry => Data ?? Geometry.Empty;

        /// <summary>
        /// A new Data measures its length; any change stops the animation and, while IsActive,
        /// starts it again with the current values.
        /// </summary>
        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var loading = (ZaldatoLoading)d;
            // The length is measured only when Data changes; other properties reuse _pathLength.
            if (e.Property == DataProperty)
            {
                loading._pathLength = GetLength(loading.Data);
                loading.PathLength = loading._pathLength;
            }
            loading.Restart();
        }

        /// <summary>
        /// Draws the path in and out along its length: one dash as long as the path, moved from
        /// fully hidden to fully past over Duration.
        /// </summary>
        private void Restart()
        {
            if (isPlaying)
            {
                _storyboard.Stop(this);
                isPlaying = false;
                // Offset 0 and no dash array make a stopped loader draw its path solid.
                SetValue(StrokeDashOffsetProperty, Double0Box);
                ClearValue(StrokeDashArrayProperty);
            }
            // The path stays solid and unanimated when inactive or when its measured length is
            // zero.
            if (!IsActive || _pathLength <= 0)
                return;

            // Dash lengths are in units of the stroke thickness.
            double length = _pathLength / Math.Max(StrokeThickness, 1);
            // Example: a path 200 long with thickness 4 gives length 50, that is, a dash and a gap
            // of 200 units each.
            StrokeDashArray = new DoubleCollection { length, length };
            // Example with length 50: offset 50 hides the path, 0 shows it whole, and -50 hides it
            // again.
            var animation = new DoubleAnimation(length, -length, Duration);
            Storyboard.SetTarget(animation, this);
            Storyboard.SetTargetProperty(animation, new PropertyPath(StrokeDashOffsetProperty));
            // At the default RepeatBehavior.Forever the storyboard never completes, so Completed
            // never fires.
            _storyboard = new Storyboard { RepeatBehavior = RepeatBehavior };
            _storyboard.Children.Add(animation);
            // Completed fires only after a finite RepeatBehavior runs out; it clears isPlaying and
            // raises the routed event.
            _storyboard.Completed += (s, e) =>
            {
                isPlaying = false;
                RaiseEvent(new RoutedEventArgs(CompletedEvent, this));
            };
            // Begun as controllable, which the later Stop(this) call needs in order to take
            // effect.
            _storyboard.Begin(this, true);
            isPlaying = true;
        }

        private static double GetLength(Geometry geometry)
        {
            double length = 0;
            if (geometry == null)
                return length;
            // Flattening turns curves into straight line segments, so the length is the sum of the
            // distances between successive points in each figure.
            foreach (var figure in geometry.GetFlattenedPathGeometry().Figures)
            {
                var last = figure.StartPoint;
                foreach (var segment in figure.Segments)
                {
                    // Only polyline and line segments add points; any other segment type
                    // contributes nothing to the length.
                    var points = segment is PolyLineSegment poly ? poly.Points
                        : segment is LineSegment line ? new PointCollection { line.Point } : new PointCollection();
                    foreach (var point in points)
                    {
                        length += (point - last).Length;
                        last = point;
                    }
                }
            }
            return length;
        }
    }
}
