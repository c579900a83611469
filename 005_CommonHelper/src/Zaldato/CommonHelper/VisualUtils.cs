using System.Windows;
using System.Windows.Media;

namespace Zaldato.CommonHelper
{
    public static class VisualUtils
    {
        /// <summary>
        /// The nearest T at or above the topmost visual under p (p relative to reference); null
        /// when nothing there is a T.
        /// </summary>
        public static T GetChildAtPoint<T>(UIElement reference, Point p) where T : FrameworkElement
        {
            var hit = VisualTreeHelper.HitTest(reference, p);
            DependencyObject current = hit == null ? null : hit.VisualHit;
            while (current != null && !(current is T))
            {
                current = VisualTreeHelper.GetParent(current);
            }
            return current as T;
        }
    }
}
