/*
 * Loads one picture from SourceUrl through ImageLoader into the image element, as a GIF animation
 * via XamlAnimatedGif, WebP bytes passed to WebpData, or a still BitmapSource. When ZensalioModule
 * is set, each load's start time, result and size are reported to it. A load starts when the
 * control is Loaded or SourceUrl gets a non-empty value; isLoading blocks overlapping loads, and
 * the completion callback reloads if SourceUrl changed meanwhile. Visibility changes pause and
 * resume a GIF, and Unloaded releases the stream and all sources so a later Loaded loads afresh.
 */
using Zaldato.ZalteLio;
using Zaldato.ZalteLio.Modules;
using Zaldato.CommonHelper;
using Zaldato.CommonHelper.Collections;
using Zaldato.Dispatcher.Loader;
using Zaldato.DataCommon;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using XamlAnimatedGif;

namespace Zaldato.Dispatcher.CommonUserControls
{
    /// <summary>
    /// ZaldatoNewSticker.xaml 的交互逻辑
    /// </summary>
    public partial class ZaldatoNewSticker : UserControl, IEventTracking
    {
        public static readonly DependencyProperty SourceUrlProperty =
            DependencyProperty.Register(
                "SourceUrl",
                typeof(string),
                typeof(ZaldatoNewSticker),
                new PropertyMetadata(string.Empty, (s, e) =>
                {
                    var c = s as ZaldatoNewSticker;
                    // Setting SourceUrl to empty starts no load, so the previous picture stays on
                    // screen.
                    if (!string.IsNullOrEmpty(e.NewValue as string))
                    {
                        c.LoadFromSourceUrl();
                    }
                }));

        /// <summary>
        /// 源地址
        /// </summary>
        public string SourceUrl
        {
            get => (string)this.GetValue(SourceUrlProperty);
            set => this.SetValue(SourceUrlProperty, value);
        }

        /// <summary>
        /// 图片的格式
        /// </summary>
        public SourceTypeEnum SourceType { get; private set; }

        /// <summary>
        /// 渲染完成的图片
        /// </summary>
        private ZaldatoBitmap zaldatoBitmap = null;

        /// <summary>
        /// 是否加载中
        /// </summary>
        private bool isLoading = false;

        /// <summary>
        /// 大数据统计模块
        /// </summary>
        public PhotoMessageShowModule ZensalioModule { get; set; }

        public ZaldatoNewSticker()
        {
            this.InitializeComponent();

            this.Unloaded += (s, e) =>
            {
                Dispose();
            };

            this.Loaded += (s, e) =>
            {
                // Unloaded cleared every source, so each Loaded loads SourceUrl again, including
                // after the control is re-added to the tree.
                this.LoadFromSourceUrl();
            };

            this.IsVisibleChanged += (s, e) =>
            {
                // Only GIFs are driven by an animator; pausing it while the control is hidden
                // stops a hidden sticker from animating.
                if (SourceType == SourceTypeEnum.Gif)
                {
                    // The animator can be null when no GIF stream has been set yet, for example
                    // while a load is still pending.
                    var animator = XamlAnimatedGif.AnimationBehavior.GetAnimator(this.image);
                    if (animator != null)
                    {
                        if (this.IsVisible)
                        {
                            animator.Play();
                        }
                        else
                        {
                            animator.Pause();
                        }
                    }
                }
            };
        }

        private void LoadFromSourceUrl()
        {
            // While a load is pending a new SourceUrl is ignored here; the callback in LoadPhoto
            // compares URLs and calls this method again.
            if (!this.IsLoaded || this.isLoading) return;
            OnLoadPhotoBefore();
            OnLoadPhotoStart();

            // The extension is only a first guess that LoadPhoto corrects for GIF and WebP
            // content; the match is case-sensitive and takes everything after the last dot, so
            // ".GIF" or "a.gif?x=1" maps to None.
            var suffix = System.IO.Path.GetExtension(SourceUrl);
            SourceType = suffix switch
            {
                ".gif" => SourceTypeEnum.Gif,
                ".webp" => SourceTypeEnum.Webp,
                _ => SourceTypeEnum.None
            };
            // An empty URL reports the default-image result and finishes the load without changing
            // the image.
            if (string.IsNullOrEmpty(this.SourceUrl))
            {
                this.OnLoadDefault();
                OnLoadPhotoEnd();
                OnLoadPhotoAfter();
            }
            else
            {
                LoadPhoto(this.SourceUrl);
            }
        }

        private void LoadPhoto(string url)
        {
            // LoadImageV2 is called on the calling thread here, and its callback's work is posted
            // back through Utils.BeginInvokeOnUI.
            ImageLoader.Instance.LoadImageV2(url, (zaldatoBitmap, key) =>
            {
                Utils.BeginInvokeOnUI(() =>
                {
                    this.zaldatoBitmap = zaldatoBitmap;
                    if (zaldatoBitmap != null)
                    {
                        if (zaldatoBitmap.IsGif)
                        {
                            //处理动图
                            SourceType = SourceTypeEnum.Gif;
                            try
                            {
                                if (zaldatoBitmap.Bytes != null)
                                {
                                    // The stream is handed to AnimationBehavior and not disposed
                                    // here; Dispose retrieves it with GetSourceStream and closes
                                    // it.
                                    MemoryStream ms = new MemoryStream(zaldatoBitmap.Bytes);
                                    AnimationBehavior.SetRepeatBehavior(this.image, System.Windows.Media.Animation.RepeatBehavior.Forever);
                                    AnimationBehavior.SetSourceStream(this.image, ms);
                                    AnimationBehavior.GetAnimator(this.image)?.Play();
                                    this.OnLoadSuccess();
                                }
                                else
                                {
                                    this.OnLoadDefault();
                                }
                            }
                            catch (Exception)
                            {
                                this.OnLoadDefault();
                            }
                        }
                        else if (zaldatoBitmap.IsWebp)
                        {
                            //处理webp动图
                            SourceType = SourceTypeEnum.Webp;
                            this.image.WebpData = zaldatoBitmap.Bytes;
                            this.OnLoadSuccess();
                        }
                        else
                        {
                            this.image.Source = this.zaldatoBitmap.BitmapSource;
                            this.OnLoadSuccess();
                        }
                    }
                    else
                    {
                        this.OnLoadDefault();
                    }
                    OnLoadPhotoEnd();
                    OnLoadPhotoAfter();
                    // OnLoadPhotoEnd has already cleared isLoading, so this call gets past the
                    // guard. Example: a.gif is loading when SourceUrl becomes b.webp; that change
                    // is dropped by the guard, and when a.gif finishes the URLs differ, so b.webp
                    // loads next.
                    if (!string.IsNullOrEmpty(this.SourceUrl) && url != this.SourceUrl)
                    {
                        this.LoadFromSourceUrl();
                    }
                });
            }, false);
        }

        private void Dispose()
        {
            // The GIF stream opened in LoadPhoto is closed only here.
            AnimationBehavior.GetSourceStream(this.image)?.Dispose();
            AnimationBehavior.SetRepeatBehavior(this.image, default);
            AnimationBehavior.SetSourceStream(this.image, null);
            this.image.Source = null;
            this.image.WebpData = null;
            this.zaldatoBitmap = null;
        }

        #region 大数据统计
        /// <summary>
        /// 开始加载前
        /// </summary>
        public void OnLoadPhotoBefore()
        {
            if (ZensalioModule != null)
            {
                // StartTs is taken before the URL is checked, so even an empty URL produces a
                // report with a start time.
                ZensalioModule.StartTs = ServerTsCalcuator.NowServerTimeStamp().ToString();
                ZensalioModule.UrlSourceId = this.SourceUrl;
            }
        }

        /// <summary>
        /// 开始加载
        /// </summary>
        public void OnLoadPhotoStart()
        {
            isLoading = true;
        }

        /// <summary>
        /// 加载结束
        /// </summary>
        public void OnLoadPhotoEnd()
        {
            isLoading = false;
        }

        /// <summary>
        /// 加载延后
        /// </summary>
        public void OnLoadPhotoAfter()
        {
        }

        /// <summary>
        /// 缺省图处理
        /// </summary>
        public void OnLoadDefault()
        {
            // Clearing the field means OnLoadSuccess must not follow this call in the same load,
            // because it reads zaldatoBitmap.
            zaldatoBitmap = null;
            if (ZensalioModule != null)
            {
                // Failures and empty URLs are reported with the result "nop"; successes use "suc"
                // in OnLoadSuccess.
                ZensalioModule.Result = "nop";
                ZensalioModule.RenderEndTs = ServerTsCalcuator.NowServerTimeStamp().ToString();
                ZalteLioManager.Instance.ReadyReport(ZensalioModule);
            }
        }

        /// <summary>
        /// 加载成功处理
        /// </summary>
        public void OnLoadSuccess()
        {
            if (ZensalioModule != null)
            {
                ZensalioModule.Result = "suc";
                ZensalioModule.RenderEndTs = ServerTsCalcuator.NowServerTimeStamp().ToString();
                // This needs zaldatoBitmap and its BitmapSource to be set, which holds on every
                // path that calls OnLoadSuccess.
                ZensalioModule.Size = zaldatoBitmap.Size.ToString();
                ZensalioModule.CacheType = zaldatoBitmap.CacheType.ToString();
                // Example: a bitmap 300.6 wide with image.MaxWidth 216 reports "216", while one
                // 120.9 wide reports "120". If MaxWidth is left at WPF's default of infinity, the
                // floored size is always kept.
                var width = Math.Floor(zaldatoBitmap.BitmapSource.Width);
                var height = Math.Floor(zaldatoBitmap.BitmapSource.Height);
                ZensalioModule.TargetWidth = width > image.MaxWidth ? image.MaxWidth.ToString() : width.ToString();
                ZensalioModule.TargetHeight = height > image.MaxHeight ? image.MaxHeight.ToString() : height.ToString();
                ZalteLioManager.Instance.ReadyReport(ZensalioModule);
            }
        }
        #endregion
    }
}
