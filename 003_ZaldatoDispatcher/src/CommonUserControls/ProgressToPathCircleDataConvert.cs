/*
 * Multi-value converter that turns a width, a height and a progress percent into a pie-slice
 * Geometry. It returns null for no progress and a full circle at 100 or more. Only one-way
 * conversion is supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Zaldato.Dispatcher.CommonUserControls
{
    public class ProgressToPathCircleDataConvert : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The first two values must be boxed doubles or the casts throw; a third value that is
            // not an int counts as 0.
            double width = (double)values[0];
            double height = (double)values[1];
            int progress = values[2] is int ? (int)values[2] : 0;
            if (progress <= 0)
                return null;

            double radius = Math.Min(width, height) / 2;
            double semicircleRadius = radius;
            Point center = new Point(radius, radius);

            if (progress >= 100)
                return new EllipseGeometry(center, radius, semicircleRadius);
            // Example: 75 at 40x60 gives radius 20, angle 270, a large arc, and an end point of
            // (0,20), the left edge at mid-height.
            double angle = progress / 100.0 * 360.0;
            bool isLargeArc = angle > 180.0;
            double angleRadian = angle * Math.PI / 180.0;

            // 计算圆弧的终点坐标
            Point targetPoint = center + new Vector(Math.Sin(angleRadian), -Math.Cos(angleRadian)) * semicircleRadius;

            // 构建显示进度的Path.Data
            string pathData = string.Format(CultureInfo.InvariantCulture, "M {0},{1} A {2},{3} 0 {4} 1 {5},{6} L {7},{8} Z",
                center.X, center.Y - radius, // x,y坐标起点设置在圆弧起点
                radius, semicircleRadius, isLargeArc ? 1 : 0, // 半径、0-弧度小于pi(180度),1-弧度大于pi(180度), 顺时针
                targetPoint.X, targetPoint.Y, // 圆弧终点位置
                center.X, center.Y // 连线到圆心
                );
            return Geometry.Parse(pathData);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
