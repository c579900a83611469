using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace Zaldato.CommonControls
{
    public partial class ZaldatoLoading : Shape
    {
        /// <summary>
        /// Every registered property except PathLength routes through OnPropertyChanged, so setting
        /// one of them can rebuild or restart the animation.
        /// </summary>
        public static readonly DependencyProperty DataProperty = DependencyProperty.Register("Data", typeof(Geometry), typeof(ZaldatoLoading),
                                    new FrameworkPropertyMetadata(default(Geometry), OnPropertyChanged));
        /// <summary>
        /// This is registered without metadata, so changing it calls no handler; _pathLength keeps
        /// its own value.
        /// </summary>
        public static readonly DependencyProperty PathLengthProperty = DependencyProperty.Register("PathLength", typeof(double), typeof(ZaldatoLoading));
        /// <summary>
        /// A full cycle lasts 1400 ms and repeats forever by default.
        /// </summary>
        public static readonly DependencyProperty DurationProperty = DependencyProperty.Register("Duration", typeof(Duration), typeof(ZaldatoLoading),
                                      new FrameworkPropertyMetadata(new Duration(TimeSpan.FromMilliseconds(1400)), OnPropertyChanged));
        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register("IsActive", typeof(Boolean), typeof(ZaldatoLoading),
                                        new FrameworkPropertyMetadata(false, OnPropertyChanged));
        public static readonly DependencyProperty RepeatBehaviorProperty = DependencyProperty.Register("RepeatBehavior", typeof(RepeatBehavior), typeof(ZaldatoLoading),
                                        new FrameworkPropertyMetadata(RepeatBehavior.Forever, OnPropertyChanged));


        /// <summary>
        /// Direct routing means only handlers attached to this element receive Completed.
        /// </summary>
        public static readonly RoutedEvent CompletedEvent = EventManager.RegisterRoutedEvent("Completed", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(ZaldatoLoading));
        /// <summary>
        /// A boxed zero is stored once so that zero can be assigned to a double property without
        /// boxing again.
        /// </summary>
        private static object Double0Box = 0d;
        private Storyboard _storyboard;
        private Double _pathLength;
        /// <summary>
        /// This flag tracks whether the storyboard is running, separate from IsActive.
        /// </summary>
        private bool isPlaying = false;
    }
}
