/*
 * Measures WPF layout geometry: whether an element lies partly or wholly inside an ancestor's
 * bounds, how wide a TextBlock's text renders, and which descendants of a type exist in the visual
 * tree. The containment checks map the child's render box into the parent's coordinates with
 * TransformToAncestor and compare it to a rect at the parent's origin. The width methods build
 * FormattedText with the TextBlock's typeface, size, flow direction and brush, and add the
 * ActualWidth of Grids hosted inline, so those Grids must already be laid out. ControlTreeHelper
 * walks the visual tree lazily.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;

namespace Zaldato.CommonHelper
{
    /// <summary>
    /// 控件操作帮助类
    /// </summary>
    public class ControlHelper
    {

        /// <summary>
        /// 判断子节点部分是否在父节点中
        /// </summary>
        /// <param name="child"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static bool ChildIsIntersectsWithParent(FrameworkElement child, FrameworkElement parent)
        {
            // TransformToAncestor throws when parent is not a visual ancestor of child, and
            // nothing here catches it, unlike the two containment checks below.
            GeneralTransform childRelativeToParent = child.TransformToAncestor(parent);
            Rect absoluteChildRect = childRelativeToParent.TransformBounds(new Rect(new Point(0.0, 0.0), child.RenderSize));
            // The parent rect starts at 0,0 because the child rect is already in the parent's
            // coordinate space; any overlap, even a partial one, returns true.
            Rect absoluteParentRect = new Rect(new Point(0.0, 0.0), parent.RenderSize);
            return absoluteParentRect.IntersectsWith(absoluteChildRect);
        }

        /// <summary>
        /// 判断子节点是否完全包含在父菜单中
        /// </summary>
        /// <param name="child"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static bool ChildIsFullInParent(FrameworkElement child, FrameworkElement parent)
        {
            // A null parent falls back to the immediate visual parent; if there is none, or it is
            // not a FrameworkElement, the result is false.
            if (parent == null)
            {
                parent = VisualTreeHelper.GetParent(child) as FrameworkElement;
            }
            if (parent == null)
            {
                return false;
            }
            try
            {
                GeneralTransform childRelativeToParent = child.TransformToAncestor(parent);
                Rect absoluteChildRect = childRelativeToParent.TransformBounds(new Rect(new Point(0.0, 0.0), child.RenderSize));
                Rect absoluteParentRect = new Rect(new Point(0.0, 0.0), parent.RenderSize);
                if (absoluteParentRect.IsEmpty || absoluteChildRect.IsEmpty)
                {
                    return false;
                }
                // Edges are rounded to two decimals so floating-point noise from the transform
                // does not fail the test; e.g. a child right edge of 200.004 in a 200-wide parent
                // rounds to 200.00 and still counts as inside.
                if (absoluteParentRect.X <= Math.Round(absoluteChildRect.X, 2)
                    && absoluteParentRect.Y <= Math.Round(absoluteChildRect.Y, 2)
                    && Math.Round(absoluteParentRect.X + absoluteParentRect.Width, 2) >= Math.Round(absoluteChildRect.X + absoluteChildRect.Width, 2)
                    && Math.Round(absoluteParentRect.Y + absoluteParentRect.Height, 2) >= Math.Round(absoluteChildRect.Y + absoluteChildRect.Height, 2))
                {
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                // Any exception, including the one TransformToAncestor raises for a non-ancestor
                // parent, makes the child count as fully inside.
                return true;
            }
        }

        /// <summary>
        /// Same parent lookup and exception handling as ChildIsFullInParent, but the parent box
        /// comes from ActualWidth and ActualHeight and the test is an exact Rect.Contains with no
        /// rounding, so a sub-pixel overhang returns false.
        /// </summary>
        public static bool ChildIsFullInParentV2(FrameworkElement child, FrameworkElement parent)
        {
            if (parent == null)
            {
                parent = VisualTreeHelper.GetParent(child) as FrameworkElement;
            }
            if (parent == null)
            {
                return false;
            }
            try
            {
                GeneralTransform childRelativeToParent = child.TransformToAncestor(parent);
                Rect absoluteChildRect = childRelativeToParent.TransformBounds(new Rect(new Point(0.0, 0.0), child.RenderSize));
                Rect absoluteParentRect = new Rect(new Point(0.0, 0.0), new Size(parent.ActualWidth, parent.ActualHeight));
                return absoluteParentRect.Contains(absoluteChildRect);
            }
            catch (Exception)
            {
                return true;
            }
        }

        #region   计算TextBlock文本长度

        #region CalcTextWidth 

        /// <summary>
        /// 计算TextBlock文本长度
        /// </summary>
        /// <param name="tb">文本框</param>
        /// <param name="isMulti">是否多行，返回值</param>
        /// <returns></returns>
        public static double CalcTextWidth(TextBlock tb, out bool isMulti)
        {
            // Widths accumulate per line; a Run whose whole text is one line break closes the
            // current line, stores its width in maxWidth and sets isMulti. Inlines that are
            // neither Runs nor InlineUIContainers holding a Grid, such as LineBreak, add nothing
            // and do not split lines.
            isMulti = false;
            double width = 0;
            double maxWidth = 0;
            Typeface typeFace = new Typeface(tb.FontFamily, tb.FontStyle, tb.FontWeight, tb.FontStretch);
            foreach (Inline inline in tb.Inlines)
            {
                Run run = inline as Run;
                if (run != null)
                {
                    if (run.Text == "\r" || run.Text == "\n" || run.Text == "\r\n")
                    {
                        isMulti = true;
                        maxWidth = Math.Max(maxWidth, width);
                        width = 0;
                    }
                    else
                    {
                        // Trailing whitespace is included because the next run continues after it
                        // on the same line.
                        FormattedText ft = new FormattedText(run.Text, System.Threading.Thread.CurrentThread.CurrentCulture, tb.FlowDirection, typeFace, tb.FontSize, tb.Foreground);
                        width += ft.WidthIncludingTrailingWhitespace;
                    }
                }
                else
                {
                    InlineUIContainer uc = inline as InlineUIContainer;
                    if (uc != null)
                    {
                        Grid ele = uc.Child as Grid;
                        if (ele != null)
                            width += ele.ActualWidth;
                    }
                }
            }
            // Folds in the final line, which has no closing break; e.g. runs of widths 40, 30,
            // "\n", 50 give lines of 70 and 50, so 70 is returned with isMulti true.
            maxWidth = Math.Max(maxWidth, width);

            return maxWidth;
        }

        /// <summary>
        /// 计算TextBlock文本长度
        /// </summary>
        /// <param name="tb"></param>
        /// <param name="text">文本内容</param>
        /// <returns></returns>
        public static double CalcTextWidth(TextBlock tb, string text)
        {
            // Measures the text as one unwrapped line in the TextBlock's font settings; the
            // TextBlock's own content and width are ignored.
            Typeface typeFace = new Typeface(tb.FontFamily, tb.FontStyle, tb.FontWeight, tb.FontStretch);
            FormattedText ft = new FormattedText(text, System.Threading.Thread.CurrentThread.CurrentCulture, tb.FlowDirection,
                                                 typeFace, tb.FontSize, tb.Foreground);

            return ft.WidthIncludingTrailingWhitespace;
        }

        /// <summary>
        /// 计算文本框最后一行文本长度
        /// </summary>
        /// <param name="tb">文本框</param>
        /// <returns></returns>
        public static double CalcLastLineWidth(TextBlock tb)
        {
            double width = 0;
            double emoheight = 0;
            Typeface typeFace = new Typeface(tb.FontFamily, tb.FontStyle, tb.FontWeight, tb.FontStretch);
            // Walks the inlines backward, summing widths until the first line-break Run, so only
            // content after the last break counts; with no break the whole text is summed.
            var inlines = tb.Inlines.ToList();
            for (int i = inlines.Count - 1; i >= 0; i--)
            {
                Inline inline = inlines[i];
                Run run = inline as Run;
                if (run != null)
                {
                    if (run.Text == "\r" || run.Text == "\n" || run.Text == "\r\n")
                    {
                        break;
                    }

                    FormattedText ft = new FormattedText(run.Text, System.Threading.Thread.CurrentThread.CurrentCulture, tb.FlowDirection, typeFace, tb.FontSize, tb.Foreground);
                    width += ft.WidthIncludingTrailingWhitespace;
                }
                else
                {
                    InlineUIContainer uc = inline as InlineUIContainer;
                    if (uc != null)
                    {
                        Grid ele = uc.Child as Grid;
                        if (ele != null)
                        {
                            width += ele.ActualWidth;
                            // The backward loop overwrites emoheight each time, so it ends up as
                            // the height of the Grid nearest the start of the final segment.
                            emoheight = ele.ActualHeight;
                        }
                    }
                }
            }

            // Usable line width is MaxWidth minus horizontal padding; with MaxWidth left at its
            // default of infinity, the modulo below returns width unchanged.
            double maxWidth = tb.MaxWidth - tb.Padding.Left - tb.Padding.Right;
            //如果表情刚好是一行的结尾（跨两行）
            if (width > maxWidth && emoheight > 0)
            {
                // A final segment wider than one line that contains an inline Grid, in a TextBlock
                // shorter than two Grid heights, is reported as -1 instead of a width.
                if (tb.ActualHeight < 2 * emoheight)
                    return -1;
            }
            // The modulo gives the width on the last wrapped row, taking each row as exactly
            // maxWidth wide; e.g. width 350 with maxWidth 300 returns 50.
            return width % maxWidth;
        }

        #endregion

        /// <summary>
        /// Unlike CalcTextWidth, this uses the invariant culture, left-to-right flow and a black
        /// brush, and the typeface is built from the family name alone, so style, weight and
        /// stretch are the defaults.
        /// </summary>
        public static double MeasureTextWidth(string text, double fontSize, string fontFamily)
        {
            var textFormattedText = new FormattedText(
                text,
                System.Globalization.CultureInfo.InvariantCulture,
                FlowDirection.LeftToRight,
                new Typeface(fontFamily.ToString()),
                fontSize,
                Brushes.Black
                );
            return textFormattedText.WidthIncludingTrailingWhitespace;
        }


        public static double MeasureTextWidth(string text, System.Windows.Media.FontFamily fontFamily, double fontSize, System.Windows.FontStyle fontStyle, System.Windows.FontWeight fontWeight, System.Windows.FontStretch fontStretch)
        {
            var textFormattedText = new FormattedText(
               text,
               System.Globalization.CultureInfo.InvariantCulture,
               FlowDirection.LeftToRight,
               new Typeface(fontFamily, fontStyle, fontWeight, fontStretch),
               fontSize,
               Brushes.Black
               );
            return textFormattedText.WidthIncludingTrailingWhitespace;
        }

        #endregion
    }

    /// <summary>
    /// 查找操作帮助类
    /// </summary>
    public class ControlTreeHelper
    {
        /// <summary>
        /// 深度获取某类型子元素中的继承类型节点
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="d"></param>
        /// <returns></returns>
        public static T GetVisualDescendent<T>(DependencyObject d) where T : DependencyObject
        {
            // GetVisualDescendents is lazy, so FirstOrDefault stops at the first match in
            // depth-first pre-order, or returns null when there is none.
            return GetVisualDescendents<T>(d).FirstOrDefault();
        }

        /// <summary>
        /// 深度获取某类型子元素中的继承类型节点（递归）
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="d"></param>
        /// <returns></returns>
        public static System.Collections.Generic.IEnumerable<T> GetVisualDescendents<T>(DependencyObject d) where T : DependencyObject
        {
            // Each child is yielded if it is a T, then its whole subtree is walked before the next
            // sibling; the starting element itself is never yielded.
            int n = VisualTreeHelper.GetChildrenCount(d);
            for (int i = 0; i < n; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(d, i);
                if (child is T)
                    yield return (T)child;

                foreach (T descendent in GetVisualDescendents<T>(child))
                    yield return descendent;
            }
        }

    }
}
