/*
 * Plays an animated WebP by turning its decoded frames into a looping animation of the image's
 * Source. Assigning WebpData triggers ReLoadBitmap through the property-changed callback. That
 * method decodes the frames with the control's WebP instance and places each frame's bitmap at its
 * cumulative start time. It then restarts the one reused storyboard, which repeats forever.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Zaldato.CommonHelper;
using Zaldato.CommonLog;

namespace Zaldato.Dispatcher.CommonUserControls
{
    /// <summary>
    /// 支持WebP动图的Image
    /// </summary>
    public class ZaldatoRichImage : Image
    {
        #region ------ 属性 ------

        public byte[] WebpData
        {
            get { return (byte[])GetValue(WebpDataProperty); }
            set { SetValue(WebpDataProperty, value); }
        }


        #endregion

        /// <summary>
        /// Any new value, including null, runs OnWebpDataPropertyChanged; for null, ReLoadBitmap
        /// does nothing, so the current animation keeps playing.
        /// </summary>
        public static readonly DependencyProperty WebpDataProperty = DependencyProperty.Register(
            "WebpData", typeof(byte[]), typeof(ZaldatoRichImage), new PropertyMetadata(OnWebpDataPropertyChanged));


        private static void OnWebpDataPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            // Returns early when the default value of the design-mode property is true, so no
            // decoding runs inside a designer.
            if ((bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue)
            {
                return;
            }
            (source as ZaldatoRichImage).ReLoadBitmap();
        }
        
        WebP _webp = new WebP();
        /// <summary>
        /// One storyboard per control; its children are replaced on each reload, so only the latest
        /// animation drives Source.
        /// </summary>
        private Storyboard _storyboard = new Storyboard() { RepeatBehavior = RepeatBehavior.Forever };

        /// <summary>
        /// 重新加载内容
        /// </summary>
        public async void ReLoadBitmap()
        {
            if (WebpData != null)
            {
                try
                {
                    var data = WebpData;
                    var frames = new List<WebP.FrameData>(_webp.AnimDecode(data));
                    // With no frames the method returns before touching the storyboard, so any
                    // earlier animation keeps playing.
                    if (frames == null || !frames.Any())
                    {
                        // 解码了一个普通的webp格式的文件？
                        return;
                    }

                    var animation = new ObjectAnimationUsingKeyFrames();
                    // Each key frame starts where the earlier frames' durations end: durations 100
                    // and 150 give key times 0 and 100 and a total duration of 250 ms.
                    int currentDuration = 0;
                    foreach (var frame in frames)
                    {
                        animation.KeyFrames.Add(new DiscreteObjectKeyFrame()
                        {
                            KeyTime = System.Windows.Media.Animation.KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(currentDuration)),
                            Value = frame.Bitmap.ToBitmapSource(),
                        });
                        currentDuration += frame.Duration;
                    }
                    animation.Duration = new Duration(TimeSpan.FromMilliseconds(currentDuration));
                    Storyboard.SetTarget(animation, this);
                    Storyboard.SetTargetProperty(animation, new PropertyPath("Source"));
                    _storyboard.Children.Clear();
                    _storyboard.Children.Add(animation);

                    _storyboard.Begin();
                }
                catch (Exception e)
                {
                    // Decode or conversion failures are only logged, and Source is left as it was.
                    LogHelper.Error(e, "");
                }
            }
        }
    }
}
