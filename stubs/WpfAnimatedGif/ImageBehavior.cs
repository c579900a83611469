// Stand-in for the WpfAnimatedGif package, which no registry here serves: ImageBehavior's
// AnimatedSource as its callers set it. A multi-frame BitmapFrame (a GIF read by WPF's decoder)
// is played on the Image by a DispatcherTimer, frame by frame as composed by GifFrames.cs (linked
// from the XamlAnimatedGif stand-in); anything else shows as it is.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using AnimatedGifStandIn;

namespace WpfAnimatedGif
{
    public static class ImageBehavior
    {
        public static readonly DependencyProperty AnimatedSourceProperty =
            DependencyProperty.RegisterAttached("AnimatedSource", typeof(ImageSource), typeof(ImageBehavior), new PropertyMetadata(null, OnAnimatedSourceChanged));

        private static readonly DependencyProperty TimerProperty =
            DependencyProperty.RegisterAttached("Timer", typeof(DispatcherTimer), typeof(ImageBehavior), new PropertyMetadata(null));

        public static void SetAnimatedSource(Image image, ImageSource value) => image.SetValue(AnimatedSourceProperty, value);

        private static void OnAnimatedSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var image = (Image)d;
            (image.GetValue(TimerProperty) as DispatcherTimer)?.Stop();
            image.ClearValue(TimerProperty);
            image.Source = (ImageSource)e.NewValue;
            var decoder = (e.NewValue as BitmapFrame)?.Decoder;
            if (decoder == null || decoder.Frames.Count < 2)
            {
                return;
            }
            var frames = GifFrames.Compose(decoder);
            int index = 0;
            var timer = new DispatcherTimer { Interval = frames[0].Delay };
            timer.Tick += (s, a) =>
            {
                index = (index + 1) % frames.Count;
                image.Source = frames[index].Picture;
                timer.Interval = frames[index].Delay;
            };
            image.SetValue(TimerProperty, timer);
            image.Source = frames[0].Picture;
            timer.Start();
        }
    }
}
