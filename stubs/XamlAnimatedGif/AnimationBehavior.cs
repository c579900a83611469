// Stand-in for the XamlAnimatedGif package, which no registry here serves: the attached
// properties and animator its callers use. Setting SourceStream decodes the image through WPF's
// own decoder, composes the GIF frames (GifFrames.cs) and plays them as a key-frame animation of
// the Image's Source.
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using AnimatedGifStandIn;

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
            image.Source = decoder.Frames[0];
            if (decoder.Frames.Count < 2)
            {
                return;
            }
            var animation = new ObjectAnimationUsingKeyFrames();
            var time = TimeSpan.Zero;
            foreach (var frame in GifFrames.Compose(decoder))
            {
                animation.KeyFrames.Add(new DiscreteObjectKeyFrame(frame.Picture, KeyTime.FromTimeSpan(time)));
                time += frame.Delay;
            }
            animation.Duration = time;
            // Unset means the file's own loop count, which is not read here: loop forever.
            var repeat = GetRepeatBehavior(image);
            animation.RepeatBehavior = repeat == default(RepeatBehavior) ? RepeatBehavior.Forever : repeat;
            var clock = animation.CreateClock();
            image.ApplyAnimationClock(Image.SourceProperty, clock);
            image.SetValue(AnimatorProperty, new Animator(clock));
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
