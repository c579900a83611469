/*
 * A ScrollViewer subclass that registers two double dependency properties, VerticalScrollRatio and
 * HorizontalScrollRatio. It declares private ratio fields and a string-keyed dictionary of
 * Storyboards, alongside a four-value ScrollDirection enum, and defines no methods.
 */
using System.Collections.Concurrent;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Zaldato.CommonControls
{
    public enum ScrollDirection { Up, Down, Left, Right }
    public class SmoothScrollViewer : ScrollViewer
    {
        public static readonly DependencyProperty VerticalScrollRatioProperty = DependencyProperty.Register("VerticalScrollRatio", typeof(double), typeof(SmoothScrollViewer));
        public static readonly DependencyProperty HorizontalScrollRatioProperty = DependencyProperty.Register("HorizontalScrollRatio", typeof(double), typeof(SmoothScrollViewer));

        private double scrollStepRatio;
        private double scrollPositionRatio;
        private ConcurrentDictionary<string, Storyboard> StoryboardDic;
    }
}
