/*
 * Displays a remote picture as either a still bitmap from PngUrl or an animated GIF from GifUrl,
 * fetched through ImageLoader and shown in the XAML `image` element. Loading starts from the
 * Loaded event for the first non-empty URL (PngUrl wins when both are set), or from a URL property
 * change once the control is loaded. The loader callback is dispatched back to the UI thread,
 * where the result is applied and OnImageLoadOver toggles the `buys` element. The isLoading flag,
 * shared by both load paths, stops Loaded from starting a second request while one is pending.
 * When ZensalioModule is set, loads record start time and source, and the completion paths that
 * report add result, end time and, on success, size, cache type and capped dimensions before
 * calling ReadyReport.
 */
using Zaldato.ZalteLio;
using Zaldato.ZalteLio.Modules;
using Zaldato.CommonHelper;
using Zaldato.CommonHelper.Collections;
using Zaldato.DataCommon;
using Zaldato.Dispatcher.Loader;
using Newtonsoft.Json;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace Zaldato.Dispatcher.CommonUserControls
{
    /// <summary>
    /// ZaldatoGifV2.xaml 的交互逻辑
    /// </summary>
    public partial class ZaldatoGifV2 : UserControl
    {
        /// <summary>
        /// Layout properties with their defaults: stretch Uniform, and a 216 by 216 maximum; this
        /// code-behind only registers them and exposes them.
        /// </summary>
        public static readonly DependencyProperty GifStretchProperty = DependencyProperty.Register("GifStretch", typeof(Stretch), typeof(ZaldatoGifV2), new PropertyMetadata(Stretch.Uniform));
        public static readonly DependencyProperty GifMaxWidthProperty = DependencyProperty.Register("GifMaxWidth", typeof(double), typeof(ZaldatoGifV2), new PropertyMetadata((double)216));
        public static readonly DependencyProperty GifMaxHeightProperty = DependencyProperty.Register("GifMaxHeight", typeof(double), typeof(ZaldatoGifV2), new PropertyMetadata((double)216));

        /// <summary>
        /// Default size properties of 100 wide by 88 high; this code-behind only registers them and
        /// exposes them.
        /// </summary>
        public static readonly DependencyProperty DefaultWidthProperty = DependencyProperty.Register("DefaultWidth", typeof(double), typeof(ZaldatoGifV2), new PropertyMetadata((double)100));
        public static readonly DependencyProperty DefaultHeightProperty = DependencyProperty.Register("DefaultHeight", typeof(double), typeof(ZaldatoGifV2), new PropertyMetadata((double)88));

        /// <summary>
        /// The default of 1 means play, so a GIF shown without an explicit PlayState starts
        /// animating. The callback forwards every change to StartOrStop.
        /// </summary>
        public static readonly DependencyProperty PlayStateProperty = DependencyProperty.Register("PlayState", typeof(int), typeof(ZaldatoGifV2), new PropertyMetadata(1, new PropertyChangedCallback(OnPlayStatePropertyChanged)));

        /// <summary>
        /// Optional telemetry record; when null, every load path skips its timing and result
        /// bookkeeping.
        /// </summary>
        public PhotoMessageShowModule ZensalioModule { get; set; }

        public ZaldatoGifV2()
        {
            InitializeComponent();
            // Clears the animation, the source and the stream on removal from the tree, which
            // makes the Loaded checks below see an empty image and reload when the control is
            // attached again.
            this.Unloaded += (s, e) =>
            {
                Dispose();
            };
            // The URL property callbacks only reload when an old value existed, so the first URL
            // assigned (from the empty default) is loaded here instead.
            this.Loaded += (s, e) =>
            {
                if (!string.IsNullOrEmpty(PngUrl))
                {
                    // Skipping when a source is already present or a request is pending keeps
                    // repeated Loaded events from issuing duplicate downloads.
                    if (image.Source == null && !isLoading)
                    {
                        LoadPng();
                    }
                }
                else if (!string.IsNullOrEmpty(GifUrl))
                {
                    // A GIF shows through the attached source stream rather than image.Source, so
                    // that stream is the "already showing" test on this path.
                    if (XamlAnimatedGif.AnimationBehavior.GetSourceStream(image) == null && !isLoading)
                    {
                        LoadGif();
                    }
                }
            };
        }

        public Stretch GifStretch
        {
            get
            {
                return (Stretch)GetValue(GifStretchProperty);
            }
            set
            {
                SetValue(GifStretchProperty, value);
            }
        }

        public double GifMaxWidth
        {
            get
            {
                return (double)this.GetValue(GifMaxWidthProperty);
            }
            set
            {
                this.SetValue(GifMaxWidthProperty, value);
            }
        }

        public double GifMaxHeight
        {
            get
            {
                return (double)this.GetValue(GifMaxHeightProperty);
            }
            set
            {
                this.SetValue(GifMaxHeightProperty, value);
            }
        }

        public double DefaultWidth
        {
            get
            {
                return (double)this.GetValue(DefaultWidthProperty);
            }
            set
            {
                this.SetValue(DefaultWidthProperty, value);
            }
        }

        public double DefaultHeight
        {
            get
            {
                return (double)this.GetValue(DefaultHeightProperty);
            }
            set
            {
                this.SetValue(DefaultHeightProperty, value);
            }
        }

        /// <summary>
        /// 0: pause, otherwise play
        /// </summary>
        public int PlayState
        {
            get
            {
                return (int)this.GetValue(PlayStateProperty);
            }
            set
            {
                this.SetValue(PlayStateProperty, value);
            }
        }

        private static void OnPlayStatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var gifView = ((ZaldatoGifV2)d);
            gifView.StartOrStop((int)e.NewValue);
        }

        /// <summary>
        /// Applies a PlayState value to the GIF animator: 0 pauses, and any other value (for
        /// example 1 or -1) plays.
        /// </summary>
        private void StartOrStop(int state)
        {
            var animation = XamlAnimatedGif.AnimationBehavior.GetAnimator(this.image);
            // With no animator attached (nothing loaded yet, or a still image), the call does
            // nothing; LoadGif reapplies the current PlayState after it sets a stream.
            if (animation == null)
            {
                return;
            }
            if (state == 0)
            {
                animation.Pause();
            }
            else
            {
                animation.Play();
            }
        }

        public string GifUrl
        {
            get { return (string)GetValue(GifUrlProperty); }
            set { SetValue(GifUrlProperty, value); }
        }

        /// <summary>
        /// Defaults to the empty string, which the Loaded handler treats as "no GIF".
        /// </summary>
        public static readonly DependencyProperty GifUrlProperty =
            DependencyProperty.Register("GifUrl", typeof(string), typeof(ZaldatoGifV2), new PropertyMetadata("", new PropertyChangedCallback(OnGifUrlPropertyChanged)));

        /// <summary>
        /// Runs on every GifUrl change, but only reloads when replacing a non-empty URL, and then
        /// in firstframe mode, which shows the decoded bitmap as a still rather than starting the
        /// animation. Example: "" to "a.gif" does nothing here; "a.gif" to "b.gif" calls
        /// LoadGif(true).
        /// </summary>
        private static void OnGifUrlPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var zaldatoGif = (ZaldatoGifV2)d;
            if (!string.IsNullOrEmpty(e.OldValue as string))
            {
                zaldatoGif.LoadGif(true);
            }
        }

        public string PngUrl
        {
            get { return (string)GetValue(PngUrlProperty); }
            set { SetValue(PngUrlProperty, value); }
        }

        public static readonly DependencyProperty PngUrlProperty =
            DependencyProperty.Register("PngUrl", typeof(string), typeof(ZaldatoGifV2), new PropertyMetadata("", new PropertyChangedCallback(OnPngUrlPropertyChanged)));

        /// <summary>
        /// Same rule as GifUrl: only a change away from a non-empty old URL triggers LoadPng here.
        /// </summary>
        private static void OnPngUrlPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var zaldatoGif = (ZaldatoGifV2)d;
            if (!string.IsNullOrEmpty(e.OldValue as string))
            {
                zaldatoGif.LoadPng();
            }
        }
        /// <summary>
        /// True from the moment a request is issued until its UI-thread callback applies a result;
        /// read only by the Loaded handler.
        /// </summary>
        private bool isLoading = false;
        /// <summary>
        /// Shows PngUrl as a still image and reports timing, size and cache outcome to
        /// ZensalioModule when one is set.
        /// </summary>
        private void LoadPng()
        {
            // A load attempted before the control is in the tree is dropped; the Loaded handler
            // picks it up later.
            if (!IsLoaded)
            {
                return;
            }
            // The start stamp is taken before the empty-URL check, so even a "nop" report carries
            // a start and end time.
            if (ZensalioModule != null)
            {
                ZensalioModule.StartTs = ServerTsCalcuator.NowServerTimeStamp().ToString();
                ZensalioModule.UrlSourceId = PngUrl;
            }
            isLoading = true;
            // An empty URL clears the image and reports failure synchronously, without calling the
            // loader.
            if (string.IsNullOrEmpty(PngUrl))
            {
                isLoading = false;
                image.Source = null;
                OnImageLoadOver(false);
                if (ZensalioModule != null)
                {
                    ZensalioModule.Result = "nop";
                    ZensalioModule.RenderEndTs = ServerTsCalcuator.NowServerTimeStamp().ToString();
                    BaseManager<ZalteLioManager>.Instance.ReadyReport(ZensalioModule, false);
                }
                return;
            }
            String key = PngUrl;
            // The callback can arrive off the UI thread, so all work on `image` and the flag is
            // marshalled back to the UI thread first.
            ImageLoader.Instance.LoadImageV2(key, (zaldatoBitmap, k) =>
            {
                Utils.BeginInvokeOnUI(() =>
                 {
                     // A null bitmap means the load failed; the image is cleared, the `buys`
                     // element is shown, and a "nop" result is reported.
                     if (zaldatoBitmap == null)
                     {
                         isLoading = false;
                         image.Source = null;
                         OnImageLoadOver(false);
                         if (ZensalioModule != null)
                         {
                             ZensalioModule.Result = "nop";
                             ZensalioModule.RenderEndTs = ServerTsCalcuator.NowServerTimeStamp().ToString();
                             BaseManager<ZalteLioManager>.Instance.ReadyReport(ZensalioModule, false);
                         }
                         return;
                     }
                     image.Source = zaldatoBitmap.BitmapSource;
                     isLoading = false;
                     OnImageLoadOver(true);
                     if (ZensalioModule != null)
                     {
                         ZensalioModule.Result = "suc";
                         ZensalioModule.RenderEndTs = ServerTsCalcuator.NowServerTimeStamp().ToString();
                         ZensalioModule.Size = zaldatoBitmap.Size.ToString();
                         ZensalioModule.CacheType = zaldatoBitmap.CacheType.ToString();
                         // The reported target size is the floored bitmap size capped at the image
                         // element's maximum. Example: width 300.7 with MaxWidth 216 gives "216";
                         // width 120.4 gives "120".
                         var curwidth = Math.Floor(zaldatoBitmap.BitmapSource.Width);
                         var curheight = Math.Floor(zaldatoBitmap.BitmapSource.Height);
                         ZensalioModule.TargetWidth = curwidth > image.MaxWidth ? image.MaxWidth.ToString() : curwidth.ToString();
                         ZensalioModule.TargetHeight = curheight > image.MaxHeight ? image.MaxHeight.ToString() : curheight.ToString();
                         BaseManager<ZalteLioManager>.Instance.ReadyReport(ZensalioModule, false);
                     }
                 });
            }, false, 0);
        }

        /// <summary>
        /// Loads GifUrl. With firstframe set, the bitmap is shown as a still in image.Source;
        /// otherwise, animated data goes through XamlAnimatedGif and non-animated data is shown as
        /// a plain bitmap.
        /// </summary>
        private void LoadGif(bool firstframe = false)
        {
            // Same guard as LoadPng: nothing happens until the control is loaded.
            if (!IsLoaded)
            {
                return;
            }
            if (ZensalioModule != null)
            {
                ZensalioModule.StartTs = ServerTsCalcuator.NowServerTimeStamp().ToString();
                ZensalioModule.UrlSourceId = GifUrl;
            }
            isLoading = true;
            // Empty GifUrl reports failure immediately; unlike LoadPng, image.Source is left as it
            // was.
            if (string.IsNullOrEmpty(GifUrl))
            {
                OnImageLoadOver(false);
                isLoading = false;
                if (ZensalioModule != null)
                {
                    ZensalioModule.Result = "nop";
                    ZensalioModule.RenderEndTs = ServerTsCalcuator.NowServerTimeStamp().ToString();
                    BaseManager<ZalteLioManager>.Instance.ReadyReport(ZensalioModule, false);
                }
                return;
            }
            String key = GifUrl;
            ImageLoader.Instance.LoadImageV2(key, (zaldatoBitmap, k) =>
            {
                Utils.BeginInvokeOnUI(() =>
                {
                    if (zaldatoBitmap == null)
                    {
                        isLoading = false;
                        image.Source = null;
                        OnImageLoadOver(false);
                        if (ZensalioModule != null)
                        {
                            ZensalioModule.Result = "nop";
                            ZensalioModule.RenderEndTs = ServerTsCalcuator.NowServerTimeStamp().ToString();
                            BaseManager<ZalteLioManager>.Instance.ReadyReport(ZensalioModule, false);
                        }
                        return;
                    }
                    // Still-frame mode, used after a URL change; it reports like a PNG success and
                    // returns before the animation branch.
                    if (firstframe)
                    {
                        OnImageLoadOver(true);
                        isLoading = false;
                        image.Source = zaldatoBitmap.BitmapSource;
                        if (ZensalioModule != null)
                        {
                            ZensalioModule.Result = "suc";
                            ZensalioModule.RenderEndTs = ServerTsCalcuator.NowServerTimeStamp().ToString();
                            ZensalioModule.Size = zaldatoBitmap.Size.ToString();
                            ZensalioModule.CacheType = zaldatoBitmap.CacheType.ToString();
                            var curwidth = Math.Floor(zaldatoBitmap.BitmapSource.Width);
                            var curheight = Math.Floor(zaldatoBitmap.BitmapSource.Height);
                            ZensalioModule.TargetWidth = curwidth > image.MaxWidth ? image.MaxWidth.ToString() : curwidth.ToString();
                            ZensalioModule.TargetHeight = curheight > image.MaxHeight ? image.MaxHeight.ToString() : curheight.ToString();
                            BaseManager<ZalteLioManager>.Instance.ReadyReport(ZensalioModule, false);
                        }
                        return;
                    }
                    // Only data flagged as a GIF is handed to the animator; everything else falls
                    // through to the plain bitmap branch.
                    if (zaldatoBitmap.IsGif)
                    {
                        OnImageLoadOver(true);
                        isLoading = false;
                        try
                        {
                            // Sets looping before assigning the stream, then calls
                            // StartOrStop(PlayState) so a stored pause (0) takes effect as soon as
                            // an animator exists.
                            XamlAnimatedGif.AnimationBehavior.SetRepeatBehavior(image, System.Windows.Media.Animation.RepeatBehavior.Forever);
                            XamlAnimatedGif.AnimationBehavior.SetSourceStream(image, zaldatoBitmap.Ms);
                            StartOrStop(PlayState);
                            if (ZensalioModule != null)
                            {
                                ZensalioModule.Result = "suc";
                                ZensalioModule.RenderEndTs = ServerTsCalcuator.NowServerTimeStamp().ToString();
                                ZensalioModule.Size = zaldatoBitmap.Size.ToString();
                                ZensalioModule.CacheType = zaldatoBitmap.CacheType.ToString();
                                var curwidth = Math.Floor(zaldatoBitmap.BitmapSource.Width);
                                var curheight = Math.Floor(zaldatoBitmap.BitmapSource.Height);
                                ZensalioModule.TargetWidth = curwidth > image.MaxWidth ? image.MaxWidth.ToString() : curwidth.ToString();
                                ZensalioModule.TargetHeight = curheight > image.MaxHeight ? image.MaxHeight.ToString() : curheight.ToString();
                                BaseManager<ZalteLioManager>.Instance.ReadyReport(ZensalioModule, false);
                            }
                        }
                        catch (Exception)
                        {
                            // A failure from the animation library shows the `buys` element and
                            // reports "nop"; isLoading was already cleared before the try.
                            OnImageLoadOver(false);
                            if (ZensalioModule != null)
                            {
                                ZensalioModule.Result = "nop";
                                ZensalioModule.RenderEndTs = ServerTsCalcuator.NowServerTimeStamp().ToString();
                                BaseManager<ZalteLioManager>.Instance.ReadyReport(ZensalioModule, false);
                            }
                        }
                    }
                    else
                    {
                        // A non-GIF result is shown as a still, and this branch records no
                        // ZensalioModule result.
                        OnImageLoadOver(true);
                        isLoading = false;
                        image.Source = zaldatoBitmap.BitmapSource;
                    }
                });
            }, false, 0);
        }
        /// <summary>
        /// Toggles the `buys` element as the visual result of a load: collapsed after success,
        /// visible after failure or teardown.
        /// </summary>
        private void OnImageLoadOver(bool success)
        {
            if (success)
            {
                this.buys.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.buys.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Called from Unloaded. It resets looping, detaches the stream and clears the source,
        /// which returns the control to the empty state the Loaded handler checks for.
        /// </summary>
        private void Dispose()
        {
            XamlAnimatedGif.AnimationBehavior.SetRepeatBehavior(image, default(RepeatBehavior));
            XamlAnimatedGif.AnimationBehavior.SetSourceStream(image, null);
            image.Source = null;
            OnImageLoadOver(false);
        }
    }
}
