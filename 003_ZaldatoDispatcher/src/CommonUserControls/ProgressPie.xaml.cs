/*
 * Draws a pie slice whose sweep follows Progress as a percent, starting at twelve o'clock and
 * turning clockwise. UpdateUI rebuilds the slice both when Progress changes and when root resizes,
 * because the radius comes from root's actual size. UpdateUI writes pathCircle.Data, and values of
 * 0 or below (the default is -1) leave it untouched.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Zaldato.Dispatcher.CommonUserControls
{
    /// <summary>
    /// ProgressPie.xaml 的交互逻辑
    /// </summary>
    public partial class ProgressPie : UserControl
    {
        #region -- Public Property --

        // Dependency Property
        public static readonly DependencyProperty progressProperty =
            DependencyProperty.Register("Progress", typeof(int), typeof(ProgressPie),
            new FrameworkPropertyMetadata(-1, new PropertyChangedCallback(ProgressChangedCallback)));

        // .NET Property wrapper
        public int Progress
        {
            get { return (int)GetValue(progressProperty); }
            set { SetValue(progressProperty, value); }
        }

        /// <summary>
        /// The dependency property system needs a static callback, so this one forwards to the
        /// instance that changed.
        /// </summary>
        public static void ProgressChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ProgressPie).UpdateUI();
        }
        #endregion -- Public Property --

        public ProgressPie()
        {
            InitializeComponent();
        }

        public void UpdateUI()
        {
            if (this.Progress <= 0)
                return;

            // The radius is half the shorter side, so a root of 80x60 gives radius 30 and centre
            // (30,30).
            double radius = Math.Min(root.ActualWidth, root.ActualHeight) / 2;
            double semicircleRadius = radius;
            Point center = new Point(radius, radius);

            double angle = this.Progress / 100.0 * 360.0;
            // A full turn would put the arc's end on its start, and an arc between equal points
            // draws nothing, so 100 becomes 359.99 degrees.
            if (angle % 360.0 == 0.0)
                angle -= 0.01;
            bool isLargeArc = angle > 180.0;
            double angleRadian = angle * Math.PI / 180.0;

            // 计算圆弧的终点坐标
            Point targetPoint = center + new Vector(Math.Sin(angleRadian), -Math.Cos(angleRadian)) * semicircleRadius;

            // 构建显示进度的Path.Data，也可以方式在XAML中
            string pathData = string.Format(CultureInfo.InvariantCulture, "M {0},{1} A {2},{3} 0 {4} 1 {5},{6} L {7},{8} Z",
                center.X, center.Y - radius, // x,y坐标起点设置在圆弧起点
                radius, semicircleRadius, isLargeArc ? 1 : 0, // 半径、马蹄型斜率、0-弧度小于pi(180度),1-弧度大于pi(180度), 顺时针
                targetPoint.X, targetPoint.Y, // 圆弧终点位置
                center.X, center.Y // 连线到圆心
                );
            // Parsing can fail, for example when NaN comes in before layout. Failures are
            // swallowed and the old shape is kept.
            try
            {
                this.pathCircle.Data = System.Windows.Media.Geometry.Parse(pathData);
            }
            catch (Exception)
            { }
        }

        private void root_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.UpdateUI();
        }
    }
}
