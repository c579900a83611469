using System.Windows;
using System.Windows.Controls.Primitives;

namespace Zaldato.CommonControls
{
    public partial class ProgressCircle : RangeBase
    {
        /// <summary>
        /// The type is uint, so a negative thickness cannot be set. The default of 0 draws no
        /// visible ring.
        /// </summary>
        public static readonly DependencyProperty CircleThicknessProperty = DependencyProperty.Register("CircleThickness", typeof(uint), typeof(ProgressCircle),
                                                  new FrameworkPropertyMetadata(default(uint), OnPropertyChanged));
    }
}
