/*
 * A spinning arc indicator: a Control whose template has a Path named PART_Path. Template
 * application and every property change call Update. Update rebuilds Data as an arc when the
 * radius or thickness changes, or on template load when no Data exists. It then sets the path's
 * line caps and a fresh RotateTransform, which turns through a full circle each second, forever,
 * while IsActive.
 */
using Zaldato.CommonHelper;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Zaldato.CommonControls
{
    public partial class Waitting : Control
    {
        public static readonly DependencyProperty DataProperty = DependencyProperty.Register("Data", typeof(Geometry), typeof(Waitting),
                                    new FrameworkPropertyMetadata(default(Geometry), OnPropertyChanged));
        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register("IsActive", typeof(bool), typeof(Waitting),
                                     new FrameworkPropertyMetadata(false, OnPropertyChanged));
        /// <summary>
        /// The defaults of radius 20 and thickness 4 give an arc drawn within a 44 by 44 box.
        /// </summary>
        public static readonly DependencyProperty CircleRadiusProperty = DependencyProperty.Register("CircleRadius", typeof(double), typeof(Waitting),
                                     new FrameworkPropertyMetadata(20d, OnPropertyChanged));
        public static readonly DependencyProperty ArcConnerProperty = DependencyProperty.Register("ArcConner", typeof(bool), typeof(Waitting),
                                  new FrameworkPropertyMetadata(false, OnPropertyChanged));
        public static readonly DependencyProperty StrokeThicknessProperty = DependencyProperty.Register("StrokeThickness", typeof(double), typeof(Waitting),
                               new FrameworkPropertyMetadata(4d, OnPropertyChanged));

        static Waitting()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Waitting), new FrameworkPropertyMetadata(typeof(Waitting)));
        }

        public Geometry Data
        {
            get => (Geometry)GetValue(DataProperty);
            set => SetValue(DataProperty, value);
        }

        public bool IsActive
        {
            get => (bool)GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }

        public double CircleRadius
        {
            get => (double)GetValue(CircleRadiusProperty);
            set => SetValue(CircleRadiusProperty, value);
        }

        public bool ArcConner
        {
            get => (bool)GetValue(ArcConnerProperty);
            set => SetValue(ArcConnerProperty, value);
        }

        public double StrokeThickness
        {
            get => (double)GetValue(StrokeThicknessProperty);
            set => SetValue(StrokeThicknessProperty, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // A null argument marks template loading: Data is then built only if none was set, so
            // a Data supplied by the caller survives.
            Update(null);
        }

        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Waitting)d).Update(e.Property);
        }

        /// <summary>
        /// Builds a three-quarter arc of CircleRadius as Data (unless Data itself was set), rounds
        /// its ends when ArcConner is set, and spins it while IsActive.
        /// </summary>
        private void Update(DependencyProperty changed)
        {
            // A caller's Data is replaced once CircleRadius or StrokeThickness changes. Setting
            // Data here calls Update again with DataProperty, which skips this block, so the
            // update does not recurse.
            if (changed == CircleRadiusProperty || changed == StrokeThicknessProperty || (changed == null && Data == null))
            {
                double r = CircleRadius;
                // The centre is offset by half the stroke so the arc's stroke fits inside the box.
                // Example: radius 20 and thickness 4 give centre (22,22).
                double c = r + StrokeThickness / 2;
                // Runs from the top (22,2) clockwise the long way to the left (2,22), which is
                // three quarters of the circle.
                var figure = new PathFigure { StartPoint = new Point(c, c - r) };
                figure.Segments.Add(new ArcSegment(new Point(c - r, c), new Size(r, r), 0, true, SweepDirection.Clockwise, true));
                Data = new PathGeometry(new[] { figure });
            }

            // Without a PART_Path in the template, only Data is updated.
            if (GetTemplateChild("PART_Path") is System.Windows.Shapes.Path path)
            {
                path.StrokeStartLineCap = path.StrokeEndLineCap = ArcConner ? PenLineCap.Round : PenLineCap.Flat;
                // A new transform replaces the old one on every update, so the spin stops whenever
                // IsActive is false, and any other change while active restarts it from 0 degrees.
                var rotate = new RotateTransform();
                path.RenderTransformOrigin = new Point(0.5, 0.5);
                path.RenderTransform = rotate;
                if (IsActive)
                    rotate.BeginAnimation(RotateTransform.AngleProperty, new DoubleAnimation(0, 360, new Duration(System.TimeSpan.FromSeconds(1))) { RepeatBehavior = RepeatBehavior.Forever });
            }
        }
    }
}
