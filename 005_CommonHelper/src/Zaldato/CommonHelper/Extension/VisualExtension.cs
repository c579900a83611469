/*
 * Finds elements in the WPF visual tree: one method takes the element at a point and climbs its
 * ancestors for a name and type match, optionally refusing anything in or above an excluded
 * subtree; the other climbs to the nearest ancestor of a given type.
 */
using System.Windows;
using System.Windows.Media;

namespace Zaldato.CommonHelper.Extension
{
    public static class VisualExtension
    {
        /// <summary>
        /// 从指定节点利用递归的方式查找指定类型的节点
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dependency"></param>
        /// <param name="p"></param>
        /// <param name="name"></param>
        /// <param name="underParent">限制在此父节点往下找。该节点及其子节点不包含。</param>
        /// <returns></returns>
        public static T LoopGetChildAtPointByName<T>(this UIElement dependency,
            Point p, string name,
            UIElement underParent = null) where T : FrameworkElement
        {
            if (dependency == null)
                return null;
            var target = VisualUtils.GetChildAtPoint<T>(dependency, p);
            if (target == null)
            {
                return null;
            }
            // The element found at p is rejected outright when it lies inside underParent or is
            // one of its ancestors.
            if (underParent != null && (target.IsDescendantOf(underParent) || underParent.IsDescendantOf(target)))
            {
                return null;
            }
            // An exact name match on the element at p returns it before any climbing; ancestors
            // must be of type T as well as match the name.
            if (target.Name == name) return target;
            FrameworkElement parent = target;
            while (parent != null)
            {
                // The climb stops at the first non-FrameworkElement ancestor, or at an ancestor
                // of underParent.
                parent = VisualTreeHelper.GetParent(parent) as FrameworkElement;
                if (parent != null && underParent != null && underParent.IsDescendantOf(parent))
                {
                    return null;
                }
                if (parent is T && parent.Name == name)
                {
                    return parent as T;
                }
            }
            return null;
        }

        /// <summary>
        /// 获得类型T的visual父级对象
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        /// <typeparam name="T"></typeparam>
        public static T LoopGetParentByType<T>(this DependencyObject obj) where T : DependencyObject
        {
            while (true)
            {
                // The search starts at the parent, so obj itself is never returned even if it is a
                // T; reaching the root without a match gives null.
                obj = VisualTreeHelper.GetParent(obj);
                if (obj != null)
                {
                    if (obj is T)
                    {
                        return (T)obj;
                    }
                }
                else
                {
                    return default(T);
                }
            }
        }

    }
}
