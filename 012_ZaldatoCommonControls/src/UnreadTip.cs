using Zaldato.CommonHelper;
using System.Windows;
using System.Windows.Controls;

namespace Zaldato.CommonControls
{
    public partial class UnreadTip : Control
    {
        /// <summary>
        /// The defaults pair MaxValue 99 with the tip "99+", which implies the tip text is shown
        /// past that cap. Changing one default without the other leaves them out of step.
        /// </summary>
        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(int), typeof(UnreadTip),
                                     new FrameworkPropertyMetadata(99, OnPropertyChanged));
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(int), typeof(UnreadTip),
                                   new FrameworkPropertyMetadata(default(int), OnPropertyChanged));
        public static readonly DependencyProperty TipProperty = DependencyProperty.Register("Tip", typeof(string), typeof(UnreadTip),
                                   new FrameworkPropertyMetadata("99+", OnPropertyChanged));
        /// <summary>
        /// This is a plain double radius, not a CornerRadius structure, so all corners get the same
        /// value.
        /// </summary>
        public static readonly DependencyProperty MyCornerRadiusProperty = DependencyProperty.Register("MyCornerRadius", typeof(double), typeof(UnreadTip),
                                 new FrameworkPropertyMetadata(default(double), OnPropertyChanged));
    }
}
