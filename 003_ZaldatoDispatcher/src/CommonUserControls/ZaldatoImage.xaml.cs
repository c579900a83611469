/*
 * Shows one image loaded from Url, or from HttpUrl when Url is empty, through the shared
 * ImageLoader, and plays it as an animated GIF when PlayGif is set and the bitmap is a GIF. The
 * first Loaded, or a change to either source property, calls ReloadImage. ReloadImage flags
 * ImageLoading, may show a delayed busy indicator, and hands the loader a callback that applies
 * the result on the UI thread. Every outcome goes through OnImageLoadOver, which updates
 * LoadSuccess, ImageLoading and IsImageLoaded and raises ImageLoadOver. When ZensalioModule is a
 * PhotoMessageShowModule, each outcome also fills its result fields and passes it to
 * ZalteLioManager.ReadyReport.
 */
using Zaldato.ZalteLio;
using Zaldato.ZalteLio.Modules;
using Zaldato.CommonHelper;
using Zaldato.CommonHelper.Collections;
using Zaldato.CommonLog;
using Zaldato.DataCommon;
using Zaldato.Dispatcher.Loader;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using XamlAnimatedGif;

namespace Zaldato.Dispatcher.CommonUserControls
{
    /// <summary>
    /// Interaction logic for ZaldatoImage.xaml
    /// </summary>
    public partial class ZaldatoImage : UserControl
    {
        #region Member Varaibles
        /// <summary>
        /// Reads the inner image's Source. It is null after Dispose, after empty input and after a
        /// null reply, and it holds the loaded BitmapSource after a static image succeeds.
        /// </summary>
        public ImageSource ImageSource => image.Source;
        /// <summary>
        /// Set by the first Loaded and never cleared. Until then ReloadImage returns at once, so
        /// source changes made before the control is loaded are picked up by the Loaded handler
        /// instead.
        /// </summary>
        private bool hasInit;

        /// <summary>
        /// Passed to the loader as maxSizes on both paths. It is separate from MaxWidth and
        /// MaxHeight, which only cap the sizes written into the report.
        /// </summary>
        public int MaxSize { get; set; } = 600;

        #endregion

        public ZaldatoImage()
        {
            InitializeComponent();

            Loaded += ZaldatoImage_Loaded;
            // With NeedDispose false, the image keeps its content across Unloaded and
            // IsImageLoaded stays true, so a later Loaded does not fetch it again.
            Unloaded += (s, e) =>
               {
                   if (NeedDispose)
                       Dispose();
               };
        }

        #region Buliness Methods
        private void ZaldatoImage_Loaded(object sender, RoutedEventArgs e)
        {
            hasInit = true;
            //图片的loading图片的大小设置
            double hRatio = ActualHeight < 50 ? 0.5 : 0.2;
            BusyHeight = hRatio * ActualHeight;

            // Loaded can fire again when the control re-enters the tree. Reloading only when
            // nothing is loaded avoids a second request, while an image cleared by Dispose is
            // loaded again here.
            if (!IsImageLoaded)
                ReloadImage();
        }

        /// <summary>
        /// Clears both the GIF stream and the static Source, so neither path keeps its last frame,
        /// and marks the image not loaded, so a later Loaded loads it again.
        /// Runs on Unloaded only when NeedDispose is true.
        /// </summary>
        internal void Dispose()
        {
            AnimationBehavior.SetRepeatBehavior(image, default(RepeatBehavior));
            AnimationBehavior.SetSourceStream(image, null);
            image.Source = null;
            IsImageLoaded = false;
        }

        #endregion

        #region Business Dependency Properties

        #region NeedDispose
        /// <summary>
        /// Defaults to false, so unloading alone keeps the decoded image and its GIF stream
        /// attached.
        /// </summary>
        public bool NeedDispose
        {
            get { return (bool)GetValue(NeedDisposeProperty); }
            set { SetValue(NeedDisposeProperty, value); }
        }


        public static readonly DependencyProperty NeedDisposeProperty =
                              DependencyProperty.Register("NeedDispose", typeof(bool), typeof(ZaldatoImage), new PropertyMetadata(false));
        #endregion

        #region ImageLoading
        /// <summary>
        /// True from the start of a request until OnImageLoadOver runs. The delayed busy-indicator
        /// check in ReloadImage reads it to decide whether the load is still pending.
        /// </summary>
        public bool ImageLoading
        {
            get { return (bool)GetValue(ImageLoadingProperty); }
            set { SetValue(ImageLoadingProperty, value); }
        }

        public static readonly DependencyProperty ImageLoadingProperty =
                              DependencyProperty.Register("ImageLoading", typeof(bool), typeof(ZaldatoImage), new PropertyMetadata(false));
        #endregion

        #region BusyHeight
        /// <summary>
        /// Written only by the Loaded handler, from the control's height.
        /// </summary>
        public double BusyHeight
        {
            get { return (double)GetValue(BusyHeightProperty); }
            set { SetValue(BusyHeightProperty, value); }
        }
        public static readonly DependencyProperty BusyHeightProperty =
                       DependencyProperty.Register("BusyHeight", typeof(double),
                       typeof(ZaldatoImage), new PropertyMetadata(0.0));
        #endregion

        #region Url
        public string Url
        {
            get { return GetValue(UrlProperty) as string; }
            set { SetValue(UrlProperty, value); }
        }

        public static readonly DependencyProperty UrlProperty =
           DependencyProperty.Register(
               "Url",
               typeof(string),
               typeof(ZaldatoImage),
               new FrameworkPropertyMetadata(string.Empty, UrlChangedCallback));

        /// <summary>
        /// Runs for every change of Url, including a change to empty. IsImageLoaded is reset, and
        /// OnImageLoadOver(false) raises ImageLoadOver with LoadSuccess false before the new load
        /// starts. With both sources empty, the reload takes the empty branch and clears the image.
        /// </summary>
        private static void UrlChangedCallback(DependencyObject dependencyObject,
              DependencyPropertyChangedEventArgs args)
        {
            var userControl = (ZaldatoImage)dependencyObject;
            userControl.IsImageLoaded = false;
            userControl.OnImageLoadOver(false);
            userControl.ReloadImage();
        }
        #endregion

        #region EnableBusyIndicator
        /// <summary>
        /// Only gates the delayed switch of IsShowingBusyIndicator; ImageLoading is set either way.
        /// </summary>
        public bool EnableBusyIndicator
        {
            get { return (bool)GetValue(enableBusyIndicatorProperty); }
            set { SetValue(enableBusyIndicatorProperty, value); }
        }

        public static readonly DependencyProperty enableBusyIndicatorProperty =
               DependencyProperty.Register("EnableBusyIndicator", typeof(bool),
               typeof(ZaldatoImage), new FrameworkPropertyMetadata(false));
        #endregion

        #region IsImageLoaded
        /// <summary>
        /// Set true only by a successful OnImageLoadOver. Source changes and Dispose set it false,
        /// while a failed load leaves it as it was.
        /// </summary>
        public bool IsImageLoaded
        {
            get { return (bool)GetValue(isImageLoadedProperty); }
            set { SetValue(isImageLoadedProperty, value); }
        }

        public static readonly DependencyProperty isImageLoadedProperty =
                   DependencyProperty.Register("IsImageLoaded", typeof(bool),
                   typeof(ZaldatoImage), new FrameworkPropertyMetadata(false));
        #endregion

        #region IsGif
        /// <summary>
        /// Reset to false at the start of every ReloadImage and set from the returned bitmap. It
        /// therefore reflects the current source even when PlayGif is off and the GIF is shown as a
        /// still image.
        /// </summary>
        public bool IsGif
        {
            get { return (bool)GetValue(isGifProperty); }
            set { SetValue(isGifProperty, value); }
        }

        public static readonly DependencyProperty isGifProperty =
                   DependencyProperty.Register("IsGif", typeof(bool),
                   typeof(ZaldatoImage), new FrameworkPropertyMetadata(false));
        #endregion

        #region PlayGif
        /// <summary>
        /// 加载完图片是否播放gif
        /// </summary>
        public bool PlayGif
        {
            get { return (bool)GetValue(playGifProperty); }
            set { SetValue(playGifProperty, value); }
        }

        /// <summary>
        /// When false, a GIF bitmap takes the static path and only its BitmapSource is shown.
        /// </summary>
        public static readonly DependencyProperty playGifProperty =
                   DependencyProperty.Register("PlayGif", typeof(bool),
                   typeof(ZaldatoImage), new FrameworkPropertyMetadata(false));
        #endregion

        #region ShowGifIcon
        public bool ShowGifIcon
        {
            get { return (bool)GetValue(showGifIconProperty); }
            set { SetValue(showGifIconProperty, value); }
        }

        public static readonly DependencyProperty showGifIconProperty =
                   DependencyProperty.Register("ShowGifIcon", typeof(bool),
                   typeof(ZaldatoImage), new FrameworkPropertyMetadata(false));
        #endregion

        #region IsShowingBusyIndicator
        /// <summary>
        /// Turned on only by the delayed check in ReloadImage and turned off by a successful
        /// OnImageLoadOver.
        /// </summary>
        public bool IsShowingBusyIndicator
        {
            get { return (bool)GetValue(isShowingBusyIndicatorProperty); }
            set { SetValue(isShowingBusyIndicatorProperty, value); }
        }

        public static readonly DependencyProperty isShowingBusyIndicatorProperty =
                   DependencyProperty.Register("IsShowingBusyIndicator", typeof(bool),
                   typeof(ZaldatoImage), new FrameworkPropertyMetadata(false));
        #endregion

        #region Stretch
        public Stretch Stretch
        {
            get { return (Stretch)GetValue(stretchProperty); }
            set { SetValue(stretchProperty, value); }
        }

        public static readonly DependencyProperty stretchProperty =
                   DependencyProperty.Register("Stretch", typeof(Stretch),
                   typeof(ZaldatoImage), new FrameworkPropertyMetadata(Stretch.Uniform));
        #endregion

        #region BusyIconSource
        public Uri BusyIconSource
        {
            get { return (Uri)GetValue(BusyIconSourceProperty); }
            set { SetValue(BusyIconSourceProperty, value); }
        }
        public static readonly DependencyProperty BusyIconSourceProperty =
                                  DependencyProperty.Register("BusyIconSource", typeof(Uri),
                                  typeof(ZaldatoImage), new PropertyMetadata(null));
        #endregion

        #region IsShowBusyIcon
        public bool IsShowBusyIcon
        {
            get { return (bool)GetValue(IsShowBusyIconProperty); }
            set { SetValue(IsShowBusyIconProperty, value); }
        }
        public static readonly DependencyProperty IsShowBusyIconProperty =
                      DependencyProperty.Register("IsShowBusyIcon", typeof(bool),
                      typeof(ZaldatoImage), new PropertyMetadata(false));
        #endregion

        #region LoadSuccess
        /// <summary>
        /// Mirrors the argument of the latest OnImageLoadOver call, so it also drops to false
        /// whenever a source change starts a new load.
        /// </summary>
        public bool LoadSuccess
        {
            get { return (bool)GetValue(LoadSuccessProperty); }
            set { SetValue(LoadSuccessProperty, value); }
        }
        public static readonly DependencyProperty LoadSuccessProperty =
                      DependencyProperty.Register("LoadSuccess", typeof(bool),
                      typeof(ZaldatoImage), new PropertyMetadata(false));
        #endregion

        #region HttpUrl

        public string HttpUrl
        {
            get { return (string)GetValue(HttpUrlProperty); }
            set { SetValue(HttpUrlProperty, value); }
        }

        public static readonly DependencyProperty HttpUrlProperty =
            DependencyProperty.Register("HttpUrl", typeof(string), typeof(ZaldatoImage), new PropertyMetadata(string.Empty, OnHttpUrlPropertyChanged));

        /// <summary>
        /// Unlike the Url callback, this ignores a change to null or empty, so clearing HttpUrl
        /// neither clears the image nor reloads. Because Url wins in ReloadImage, setting a new
        /// HttpUrl while Url is set reloads the Url image again.
        /// </summary>
        private static void OnHttpUrlPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var zaldatoImage = d as ZaldatoImage;

            if (zaldatoImage != null && e.NewValue != null && !string.IsNullOrEmpty(e.NewValue.ToString()))
            {
                zaldatoImage.IsImageLoaded = false;
                zaldatoImage.OnImageLoadOver(false);
                zaldatoImage.ReloadImage();
            }
        }

        #endregion


        #endregion

        #region public Properties

        /// <summary>
        /// Reporting hook. Only a PhotoMessageShowModule is filled and reported; ReloadImage
        /// ignores any other value, or null, in every branch.
        /// </summary>
        public BaseModule ZensalioModule { get; set; }
        public event EventHandler ImageLoadOver;

        /// <summary>
        /// Single end point of every load. Success clears the busy flags, marks the image loaded
        /// and raises ImageLoadOver with new EventArgs. Failure only clears ImageLoading and raises
        /// the event with null args, so handlers must not rely on the args.
        /// </summary>
        internal void OnImageLoadOver(bool success)
        {
            LoadSuccess = success;
            if (success)
            {
                IsShowingBusyIndicator = false;
                IsImageLoaded = true;
                ImageLoading = false;
                ImageLoadOver?.Invoke(this, new EventArgs());
            }
            else
            {
                ImageLoading = false;
                ImageLoadOver?.Invoke(this, null);
            }
        }

        /// <summary>
        /// Raised only for a failed reply, meaning a null bitmap or a GIF that throws while being
        /// attached. It runs after OnImageLoadOver(false) and resultCallback; empty input does not
        /// raise it.
        /// </summary>
        public EventHandler ImageLoadError;
        internal void OnImageLoadError()
        {
            ImageLoadError?.Invoke(this, new EventArgs());
        }
        #endregion

        /// <summary>
        /// Loads from Url, or from HttpUrl when Url is empty. Every outcome ends in
        /// OnImageLoadOver, and resultCallback receives null on empty input or failure.
        /// successCallback runs only on success. A reply that arrives after the source changed
        /// is dropped, callbacks included; the newer load reports instead.
        /// </summary>
        public void ReloadImage(Action successCallback = null, Action<ZaldatoBitmap, string> resultCallback = null)
        {
            if (!hasInit)
                return;
            // Reset before the early exit below, so an empty source also leaves IsGif false.
            IsGif = false;
            string pathToUse = string.Empty;
            bool isHttp = false;
            bool isStickerPackThumbnail = false;

            // Empty input fails at once without calling the loader, and resultCallback gets null
            // for both the bitmap and the key.
            if (string.IsNullOrEmpty(Url) && string.IsNullOrEmpty(HttpUrl))
            {
                image.Source = null;
                OnImageLoadOver(false);
                resultCallback?.Invoke(null, null);
                var photoModule = ZensalioModule as PhotoMessageShowModule;
                if (photoModule != null)
                {
                    photoModule.Result = "nop";
                    photoModule.RenderEndTs = ServerTsCalcuator.NowServerTimeStamp().ToString();
                    ZalteLioManager.Instance.ReadyReport(photoModule);
                }
                return;
            }

            // Url takes precedence: when both are set, the Url path is loaded and isHttp stays
            // false.
            if (!string.IsNullOrEmpty(Url))
            {
                pathToUse = Url;
            }
            else
            {
                isHttp = true;
                pathToUse = HttpUrl;
            }

            if (!string.IsNullOrEmpty(pathToUse))
            {
                ImageLoading = true;
                if (EnableBusyIndicator)
                {
                    // The indicator only appears if the load is still pending when the delayed
                    // action runs. A reply that has already reached OnImageLoadOver has cleared
                    // ImageLoading, so quick loads show no indicator.
                    Utils.DelayExecute(1000, () =>
                    {
                        if (ImageLoading)
                            IsShowingBusyIndicator = true;
                    });
                }

                // Only the non-HTTP LoadImage call below uses this flag.
                isStickerPackThumbnail = pathToUse.StartsWith(Constants.STICKER_PACK_THUMBNAIL_PREFIX);

                // Captured so a reply can be matched to the source it was asked for, and so the
                // error log names the path this request used.
                string currentValue = pathToUse;
                Action<ZaldatoBitmap, string> callback = (zaldatoBitmap, key) =>
                {
                    // Loader callbacks may arrive off the UI thread. Every UI and
                    // dependency-property touch below runs through the dispatcher. A late reply
                    // for a path that is no longer the source is dropped, so it cannot overwrite
                    // a newer one.
                    Utils.BeginInvokeOnUI(() =>
                    {
                        // The expected source is recomputed with the same Url-over-HttpUrl rule as
                        // above. A reply is accepted whenever its path matches, so if the source
                        // is changed and then set back to the same path, an older reply for that
                        // path is applied.
                        if (currentValue != (string.IsNullOrEmpty(Url) ? HttpUrl : Url))
                            return;
                        // A null bitmap means failure. The image is cleared, then OnImageLoadOver,
                        // resultCallback and ImageLoadError run in that order.
                        if (zaldatoBitmap == null)
                        {
                            image.Source = null;
                            OnImageLoadOver(false);
                            resultCallback?.Invoke(null, key);
                            OnImageLoadError();
                            var photoModule = ZensalioModule as PhotoMessageShowModule;
                            if (photoModule != null)
                            {
                                photoModule.Result = "nop";
                                photoModule.RenderEndTs = ServerTsCalcuator.NowServerTimeStamp().ToString();
                                ZalteLioManager.Instance.ReadyReport(photoModule);
                            }
                            LogHelper.Error($"Load Image Error, currentValue = {currentValue}");
                        }
                        else
                        {
                            // Set before the play attempt, so IsGif stays true even if attaching
                            // the stream fails.
                            if (zaldatoBitmap.IsGif)
                                IsGif = true;

                            if (PlayGif && zaldatoBitmap.IsGif)
                            {
                                try
                                {
                                    // The repeat behavior is set before the stream. This path
                                    // attaches the GIF stream and does not assign image.Source.
                                    AnimationBehavior.SetRepeatBehavior(image, RepeatBehavior.Forever);
                                    AnimationBehavior.SetSourceStream(image, zaldatoBitmap.Ms);

                                    var photoModule = ZensalioModule as PhotoMessageShowModule;

                                    if (photoModule != null)
                                    {
                                        photoModule.Result = "suc";
                                        photoModule.RenderEndTs = ServerTsCalcuator.NowServerTimeStamp().ToString();
                                        photoModule.Size = zaldatoBitmap.Size.ToString();
                                        photoModule.CacheType = zaldatoBitmap.CacheType.ToString();
                                        photoModule.PhotoType = PhotoTypes.gif;

                                        // Reported sizes are the floored BitmapSource size capped
                                        // by the control's MaxWidth and MaxHeight. A width of
                                        // 812.6 with MaxWidth 600 reports "600"; with MaxWidth at
                                        // its WPF default of infinity it reports "812".
                                        var originalWidth = Math.Floor(zaldatoBitmap.BitmapSource.Width);
                                        var originalHeight = Math.Floor(zaldatoBitmap.BitmapSource.Height);

                                        photoModule.TargetWidth = originalWidth > MaxWidth ? MaxWidth.ToString() : originalWidth.ToString();
                                        photoModule.TargetHeight = originalHeight > MaxHeight ? MaxHeight.ToString() : originalHeight.ToString();
                                        ZalteLioManager.Instance.ReadyReport(photoModule);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // The return skips the success tail below, so successCallback
                                    // does not run. The failure is reported through
                                    // OnImageLoadOver, resultCallback and ImageLoadError.
                                    LogHelper.Error($"LoadImage {Url} error ", ex);
                                    OnImageLoadOver(false);
                                    resultCallback?.Invoke(null, key);
                                    OnImageLoadError();

                                    var photoModule = ZensalioModule as PhotoMessageShowModule;
                                    if (photoModule != null)
                                    {
                                        photoModule.Result = "nop";
                                        photoModule.RenderEndTs = ServerTsCalcuator.NowServerTimeStamp().ToString();
                                        photoModule.Size = zaldatoBitmap.Size.ToString();
                                        photoModule.CacheType = zaldatoBitmap.CacheType.ToString();
                                        photoModule.PhotoType = PhotoTypes.gif;
                                        ZalteLioManager.Instance.ReadyReport(photoModule);
                                    }
                                    return;
                                }
                            }
                            else
                            {
                                // A GIF with PlayGif off also lands here and is reported with the
                                // jpge photo type.
                                image.Source = zaldatoBitmap.BitmapSource;
                                var photoModule = ZensalioModule as PhotoMessageShowModule;
                                if (photoModule != null)
                                {
                                    photoModule.Result = "suc";
                                    photoModule.RenderEndTs = ServerTsCalcuator.NowServerTimeStamp().ToString();
                                    photoModule.Size = zaldatoBitmap.Size.ToString();
                                    photoModule.CacheType = zaldatoBitmap.CacheType.ToString();
                                    photoModule.PhotoType = PhotoTypes.jpge;
                                    var originalWidth = Math.Floor(zaldatoBitmap.BitmapSource.Width);
                                    var originalHeight = Math.Floor(zaldatoBitmap.BitmapSource.Height);

                                    photoModule.TargetWidth = originalWidth > MaxWidth ? MaxWidth.ToString() : originalWidth.ToString();
                                    photoModule.TargetHeight = originalHeight > MaxHeight ? MaxHeight.ToString() : originalHeight.ToString();
                                    ZalteLioManager.Instance.ReadyReport(photoModule);
                                }
                            }

                            // State and ImageLoadOver are updated first, so both callbacks already
                            // see IsImageLoaded and LoadSuccess set to true.
                            OnImageLoadOver(true);
                            successCallback?.Invoke();
                            resultCallback?.Invoke(zaldatoBitmap, key);
                        }
                    });
                };
                // HTTP sources go through LoadImageV2, and through GetChannel with the extra true
                // argument. The channel is stored on the report module before the request is made.
                if (isHttp)
                {
                    var photoModule = ZensalioModule as PhotoMessageShowModule;
                    if (photoModule != null)
                    {
                        photoModule.Channel = ImageLoader.Instance.GetChannel(pathToUse, true);
                    }

                    ImageLoader.Instance.LoadImageV2(pathToUse, callback, maxSizes:MaxSize);
                }
                else
                {
                    var photoModule = ZensalioModule as PhotoMessageShowModule;
                    if (photoModule != null)
                    {
                        photoModule.Channel = ImageLoader.Instance.GetChannel(pathToUse);
                    }
                    ImageLoader.Instance.LoadImage(pathToUse, callback, isStickerPackThumbnail, maxSizes: MaxSize);
                }
            }
        }
    }
}
