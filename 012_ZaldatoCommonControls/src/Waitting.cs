using Zaldato.CommonHelper;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Zaldato.CommonControls
{
    public partial class Waitting : Control
    {
        /// <summary>
        /// The defaults are a 20 radius with a stroke of 4, inactive until IsActive is set true.
        /// </summary>
        public static readonly DependencyProperty DataProperty = DependencyProperty.Register("Data", typeof(Geometry), typeof(Waitting),
                                    new FrameworkPropertyMetadata(default(Geometry), OnPropertyChanged));
        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register("IsActive", typeof(bool), typeof(Waitting),
                                     new FrameworkPropertyMetadata(false, OnPropertyChanged));
        public static readonly DependencyProperty CircleRadiusProperty = DependencyProperty.Register("CircleRadius", typeof(double), typeof(Waitting),
                                     new FrameworkPropertyMetadata(20d, OnPropertyChanged));
        /// <summary>
        /// ArcConner is a flag passed to the shared handler like every other property here.
        /// </summary>
        public static readonly DependencyProperty ArcConnerProperty = DependencyProperty.Register("ArcConner", typeof(bool), typeof(Waitting),
                                  new FrameworkPropertyMetadata(false, OnPropertyChanged));
        public static readonly DependencyProperty StrokeThicknessProperty = DependencyProperty.Register("StrokeThickness", typeof(double), typeof(Waitting),
                               new FrameworkPropertyMetadata(4d, OnPropertyChanged));
    }
}
