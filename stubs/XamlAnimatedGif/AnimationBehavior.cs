// Stand-in for the XamlAnimatedGif package, which no registry here serves: the attached
// properties and animator its callers use. Setting SourceStream decodes the image through WPF's
// own decoder, composes the GIF frames (offsets, delays and disposal from the frame metadata)
// and plays them as a key-frame animation of the Image's Source.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace XamlAnimatedGif
{
    public static class AnimationBehavior
    {
        public static readonly DependencyProperty SourceStreamProperty =
            DependencyProperty.RegisterAttached("SourceStream", typeof(Stream), typeof(AnimationBehavior), new PropertyMetadata(null, OnSourceStreamChanged));

        public static readonly DependencyProperty RepeatBehaviorProperty =
            DependencyProperty.RegisterAttached("RepeatBehavior", typeof(RepeatBehavior), typeof(AnimationBehavior), new PropertyMetadata(default(RepeatBehavior)));

        private static readonly DependencyProperty AnimatorProperty =
            DependencyProperty.RegisterAttached("Animator", typeof(Animator), typeof(AnimationBehavior), new PropertyMetadata(null));

        public static Stream GetSourceStream(Image image) => (Stream)image.GetValue(SourceStreamProperty);

        public static void SetSourceStream(Image image, Stream value) => image.SetValue(SourceStreamProperty, value);

        public static RepeatBehavior GetRepeatBehavior(Image image) => (RepeatBehavior)image.GetValue(RepeatBehaviorProperty);

        public static void SetRepeatBehavior(Image image, RepeatBehavior value) => image.SetValue(RepeatBehaviorProperty, value);

        /// <summary>The animator of the image's current stream; null while it has none.</summary>
        public static Animator GetAnimator(Image image) => (Animator)image.GetValue(AnimatorProperty);

        private static void OnSourceStreamChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var image = (Image)d;
            GetAnimator(image)?.Pause();
            image.ClearValue(AnimatorProperty);
            image.ApplyAnimationClock(Image.SourceProperty, null);
            var stream = (Stream)e.NewValue;
            if (stream == null)
            {
                return;
            }
            if (stream.CanSeek)
            {
                stream.Position = 0;
            }
            var decoder = BitmapDecoder.Create(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
            var frames = Compose(decoder, out var delays);
            image.Source = frames[0];
            if (frames.Count < 2)
            {
                return;
            }
            var animation = new ObjectAnimationUsingKeyFrames();
            var time = TimeSpan.Zero;
            for (int i = 0; i < frames.Count; i++)
            {
                animation.KeyFrames.Add(new DiscreteObjectKeyFrame(frames[i], KeyTime.FromTimeSpan(time)));
                time += delays[i];
            }
            animation.Duration = time;
            // Unset means the file's own loop count, which is not read here: loop forever.
            var repeat = GetRepeatBehavior(image);
            animation.RepeatBehavior = repeat == default(RepeatBehavior) ? RepeatBehavior.Forever : repeat;
            var clock = animation.CreateClock();
            image.ApplyAnimationClock(Image.SourceProperty, clock);
            image.SetValue(AnimatorProperty, new Animator(clock));
        }

        /// <summary>Full-size pictures of each frame as a viewer shows it, and how long each shows.</summary>
        private static List<BitmapSource> Compose(BitmapDecoder decoder, out List<TimeSpan> delays)
        {
            var source = decoder.Frames;
            var frames = new List<BitmapSource>();
            delays = new List<TimeSpan>();
            if (source.Count < 2)
            {
                frames.Add(source[0]);
                return frames;
            }
            int width = Query(decoder, "/logscrdesc/Width", source[0].PixelWidth);
            int height = Query(decoder, "/logscrdesc/Height", source[0].PixelHeight);
            var full = new Rect(0, 0, width, height);
            BitmapSource background = null;
            foreach (var frame in source)
            {
                var area = new Rect(Query(frame, "/imgdesc/Left", 0), Query(frame, "/imgdesc/Top", 0), frame.PixelWidth, frame.PixelHeight);
                var composed = Render(width, height, dc =>
                {
                    if (background != null)
                    {
                        dc.DrawImage(background, full);
                    }
                    dc.DrawImage(frame, area);
                });
                frames.Add(composed);
                // Delay in hundredths of a second; 0 or 1 plays as 100 ms, as browsers do.
                int delay = Query(frame, "/grctlext/Delay", 10);
                delays.Add(TimeSpan.FromMilliseconds(delay <= 1 ? 100 : delay * 10));
                switch (Query(frame, "/grctlext/Disposal", 0))
                {
                    case 2:
                        // Restore to background: the frame's area is cleared for the next frame.
                        var kept = background;
                        background = kept == null ? null : Render(width, height, dc =>
                        {
                            dc.PushClip(new CombinedGeometry(GeometryCombineMode.Exclude, new RectangleGeometry(full), new RectangleGeometry(area)));
                            dc.DrawImage(kept, full);
                            dc.Pop();
                        });
                        break;
                    case 3:
                        // Restore to previous: the next frame draws over what was there before.
                        break;
                    default:
                        background = composed;
                        break;
                }
            }
            return frames;
        }

        private static BitmapSource Render(int width, int height, Action<DrawingContext> draw)
        {
            var visual = new DrawingVisual();
            using (var dc = visual.RenderOpen())
            {
                draw(dc);
            }
            var bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            bitmap.Freeze();
            return bitmap;
        }

        /// <summary>A number from the decoder's or a frame's metadata.</summary>
        private static int Query(DispatcherObject owner, string query, int fallback)
        {
            try
            {
                var metadata = owner is BitmapDecoder decoder ? decoder.Metadata : ((BitmapFrame)owner).Metadata;
                var value = (metadata as BitmapMetadata)?.GetQuery(query);
                return value == null ? fallback : Convert.ToInt32(value);
            }
            catch (Exception)
            {
                // Formats without GIF metadata.
                return fallback;
            }
        }
    }

    /// <summary>Plays and pauses one image's animation.</summary>
    public class Animator
    {
        private readonly AnimationClock clock;

        internal Animator(AnimationClock clock)
        {
            this.clock = clock;
        }

        public void Play()
        {
            clock.Controller.Resume();
        }

        public void Pause()
        {
            clock.Controller.Pause();
        }
    }
}
