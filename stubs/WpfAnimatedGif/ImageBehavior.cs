// Stand-in for the WpfAnimatedGif package, which no registry here serves: ImageBehavior's
// AnimatedSource as its callers set it. A multi-frame BitmapFrame (a GIF read by WPF's decoder)
// is played on the Image by a DispatcherTimer, frame by frame, each frame drawn over the
// previous one as the GIF's offsets, delays and disposal say; anything else shows as it is.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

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
            var frames = new List<(BitmapSource Picture, TimeSpan Delay)>();
            int width = Number(() => decoder.Metadata, "/logscrdesc/Width", decoder.Frames[0].PixelWidth);
            int height = Number(() => decoder.Metadata, "/logscrdesc/Height", decoder.Frames[0].PixelHeight);
            BitmapSource under = null;
            foreach (var frame in decoder.Frames)
            {
                var rect = new Rect(Number(() => frame.Metadata, "/imgdesc/Left", 0), Number(() => frame.Metadata, "/imgdesc/Top", 0), frame.PixelWidth, frame.PixelHeight);
                var picture = Draw(width, height, under, null, frame, rect);
                // Hundredths of a second; below 2 plays as 100 ms.
                int delay = Number(() => frame.Metadata, "/grctlext/Delay", 10);
                frames.Add((picture, TimeSpan.FromMilliseconds(delay < 2 ? 100 : delay * 10)));
                int disposal = Number(() => frame.Metadata, "/grctlext/Disposal", 0);
                if (disposal == 2)
                {
                    // The frame's area goes back to transparent.
                    under = under == null ? null : Draw(width, height, under, rect, null, rect);
                }
                else if (disposal != 3)
                {
                    // 3 keeps what was under the frame; the others keep the frame.
                    under = picture;
                }
            }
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

        /// <summary>A width x height picture: under (less the cut area), then frame at rect.</summary>
        private static BitmapSource Draw(int width, int height, BitmapSource under, Rect? cut, BitmapSource frame, Rect rect)
        {
            var visual = new DrawingVisual();
            using (var dc = visual.RenderOpen())
            {
                var whole = new Rect(0, 0, width, height);
                if (cut != null)
                {
                    dc.PushClip(new CombinedGeometry(GeometryCombineMode.Exclude, new RectangleGeometry(whole), new RectangleGeometry(cut.Value)));
                }
                if (under != null)
                {
                    dc.DrawImage(under, whole);
                }
                if (cut != null)
                {
                    dc.Pop();
                }
                if (frame != null)
                {
                    dc.DrawImage(frame, rect);
                }
            }
            var target = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            target.Render(visual);
            target.Freeze();
            return target;
        }

        private static int Number(Func<ImageMetadata> metadata, string query, int fallback)
        {
            try
            {
                var value = (metadata() as BitmapMetadata)?.GetQuery(query);
                return value == null ? fallback : Convert.ToInt32(value);
            }
            catch (Exception)
            {
                // Not a GIF, or no such entry.
                return fallback;
            }
        }
    }
}
