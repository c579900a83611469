/*
 * Shows a picture in the XAML image element as either a still frame or an animated GIF driven by
 * WpfAnimatedGif, and toggles the buys element to signal whether the last load worked. Property
 * changes, Loaded and, when AllowManual is set, mouse hover all route into AutoPlay, LoadPng or
 * LoadGif. These fetch bytes through ImageLoader on a background task and apply the result back on
 * the UI thread. The isLoading flag is shared by these paths so Loaded does not start another load
 * while one is pending. Unloaded clears both the animated and the still source, so a later Loaded
 * can load the picture again.
 */
namespace Zaldato.Dispatcher.CommonUserControls
{
    using System;
    using System.IO;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;
    using global::WpfAnimatedGif;
    using Utils = Zaldato.CommonHelper.Utils;
    using Zaldato.Dispatcher.Loader;
    using Zaldato.CommonHelper.Collections;
    
    /// <summary>
    /// ZaldatoGif.xaml 的交互逻辑
    /// </summary>
    public partial class ZaldatoGif : UserControl
    {
        public static readonly DependencyProperty GifStretchProperty =
            DependencyProperty.Register("GifStretch", typeof(Stretch), typeof(ZaldatoGif), new PropertyMetadata(Stretch.Uniform));

        public static readonly DependencyProperty GifMaxWidthProperty =
            DependencyProperty.Register("GifMaxWidth", typeof(double), typeof(ZaldatoGif), new PropertyMetadata(216d));

        public static readonly DependencyProperty GifMaxHeightProperty =
            DependencyProperty.Register("GifMaxHeight", typeof(double), typeof(ZaldatoGif), new PropertyMetadata(216d));

        public static readonly DependencyProperty DefaultWidthProperty =
            DependencyProperty.Register("DefaultWidth", typeof(double), typeof(ZaldatoGif), new PropertyMetadata(100d));

        public static readonly DependencyProperty DefaultHeightProperty =
            DependencyProperty.Register("DefaultHeight", typeof(double), typeof(ZaldatoGif), new PropertyMetadata(88d));

        public static readonly DependencyProperty AllowManualProperty =
            DependencyProperty.Register("AllowManual", typeof(bool), typeof(ZaldatoGif), new PropertyMetadata(false));

        /// <summary>
        /// Every change of this value calls AutoPlay at once: true loads the GIF, false the still
        /// image. Before Loaded both loads return immediately, and Loaded repeats the choice.
        /// </summary>
        public static readonly DependencyProperty AutoPlayGifProperty =
            DependencyProperty.Register("AutoPlayGif", typeof(bool), typeof(ZaldatoGif), new PropertyMetadata(false, OnAutoPlayGifPropertyChanged));

        /// <summary>
        /// A change away from a non-empty old value, or any change after Loaded, reloads; an
        /// earlier first assignment waits for Loaded.
        /// </summary>
        public static readonly DependencyProperty GifUrlProperty =
            DependencyProperty.Register("GifUrl", typeof(string), typeof(ZaldatoGif), new PropertyMetadata(string.Empty, OnGifUrlPropertyChanged));

        public static readonly DependencyProperty PngUrlProperty =
            DependencyProperty.Register("PngUrl", typeof(string), typeof(ZaldatoGif), new PropertyMetadata(string.Empty, OnPngUrlPropertyChanged));

        /// <summary>
        /// Set when LoadPng or LoadGif starts and cleared in the UI callback as a result is
        /// applied, so Loaded skips starting a second load while one is outstanding.
        /// </summary>
        private bool isLoading = false;
        /// <summary>
        /// Created on the first hover and reused afterwards; it acts as a one-shot delay because
        /// Time_Tick stops it before loading.
        /// </summary>
        private DispatcherTimer timer = null;

        public ZaldatoGif()
        {
            this.InitializeComponent();

            this.Unloaded += (s, e) =>
            {
                this.Dispose();
            };

            this.Loaded += (s, e) =>
            {
                // Source is null on the first Loaded and after Unloaded ran Dispose, so a control
                // removed and re-added to the tree loads its picture again, while one still
                // showing an image keeps it.
                if (this.image.Source == null && !this.isLoading)
                {
                    this.AutoPlay(AutoPlayGif);
                }
            };
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            if (this.AllowManual)
            {
                // Stopping before starting restarts the 300 ms countdown, so the GIF only loads
                // once the pointer has rested on the control for a full interval.
                this.StopTimer();
                this.StartTimer();
            }
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            if (this.AllowManual)
            {
                // This cancels a pending tick; for example, leaving 200 ms after entering means
                // Time_Tick never fires and only the still image is loaded.
                this.StopTimer();
                this.LoadPng();
            }
            base.OnMouseLeave(e);
        }

        public Stretch GifStretch
        {
            get { return (Stretch)this.GetValue(GifStretchProperty); }
            set { this.SetValue(GifStretchProperty, value); }
        }

        public double GifMaxWidth
        {
            get { return (double)this.GetValue(GifMaxWidthProperty); }
            set { this.SetValue(GifMaxWidthProperty, value); }
        }

        public double GifMaxHeight
        {
            get { return (double)this.GetValue(GifMaxHeightProperty); }
            set { this.SetValue(GifMaxHeightProperty, value); }
        }

        public double DefaultWidth
        {
            get { return (double)this.GetValue(DefaultWidthProperty); }
            set { this.SetValue(DefaultWidthProperty, value); }
        }

        public double DefaultHeight
        {
            get { return (double)this.GetValue(DefaultHeightProperty); }
            set { this.SetValue(DefaultHeightProperty, value); }
        }

        public bool AllowManual
        {
            get { return (bool)this.GetValue(AllowManualProperty); }
            set { this.SetValue(AllowManualProperty, value); }
        }

        public bool AutoPlayGif
        {
            get { return (bool)this.GetValue(AutoPlayGifProperty); }
            set { this.SetValue(AutoPlayGifProperty, value); }
        }

        private static void OnAutoPlayGifPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ZaldatoGif).AutoPlay((bool)e.NewValue);
        }

        private void AutoPlay(bool auto)
        {
            if (auto)
            {
                // A hover countdown may still be running; stopping it keeps Time_Tick from loading
                // the GIF a second time after this load.
                StopTimer();
                this.LoadGif();
            }
            else
            {
                this.LoadPng();
            }
        }

        public string GifUrl
        {
            get { return (string)this.GetValue(GifUrlProperty); }
            set { this.SetValue(GifUrlProperty, value); }
        }

        /// <summary>
        /// A first assignment from the empty default before Loaded does nothing here; Loaded does
        /// the initial load.
        /// </summary>
        private static void OnGifUrlPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var g = d as ZaldatoGif;
            var old = e.OldValue as string;
            if (!string.IsNullOrEmpty(old) || g.IsLoaded)
            {
                g.AutoPlay(g.AutoPlayGif);
            }
        }

        public string PngUrl
        {
            get { return (string)this.GetValue(PngUrlProperty); }
            set { this.SetValue(PngUrlProperty, value); }
        }

        private static void OnPngUrlPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var g = d as ZaldatoGif;
            if (!string.IsNullOrEmpty(e.OldValue as string))
            {
                // Only replacing an earlier non-empty PngUrl reloads here, and it loads the still
                // image whatever AutoPlayGif is; a first assignment from empty triggers nothing in
                // this callback.
                g.AutoPlay(false);
            }
        }

        private void StartTimer()
        {
            if (this.timer == null)
            {
                // The 300 ms interval is the hover delay before the GIF replaces the still image.
                this.timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(300) };
                this.timer.Tick += Time_Tick;
            }
            timer.IsEnabled = true;
            timer.Start();
        }

        private void StopTimer()
        {
            if (timer != null)
            {
                timer.IsEnabled = false;
                timer.Stop();
            }
        }

        void Time_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the timer fire once per hover; without it the GIF would be
            // reloaded every 300 ms while the pointer stays on the control.
            StopTimer();
            LoadGif();
        }

        private void LoadPng()
        {
            // Before Loaded there is nothing to do; Loaded calls AutoPlay, which reaches this
            // method or LoadGif once the control is in the tree.
            if(!this.IsLoaded)
            {
                return;
            }
            this.isLoading = true;
            // Clearing the animated source first stops any GIF currently playing before a still
            // picture is shown.
            ImageBehavior.SetAnimatedSource(image, null);
            if(string.IsNullOrEmpty(this.PngUrl))
            {
                // With no PngUrl, the GIF URL is loaded with firstframe true, which shows the
                // loaded BitmapSource as a still image instead of animating it.
                this.LoadGif(true);
            }
            else
            {
                 // The URL is read on the UI thread because a dependency property cannot be read
                 // from the worker task.
                 var url = this.PngUrl;
            
                // The callback's work is posted through Utils.BeginInvokeOnUI before it touches
                // the image or isLoading.
                Task.Factory.StartNew(() => 
                {
                    ImageLoader.Instance.LoadImageV2(url, (zaldatoBitmap, key) =>
                    {
                        Utils.BeginInvokeOnUI(() =>
                        {
                            // A null bitmap means the load failed: the picture is cleared and
                            // OnImageLoadOver(false) makes the buys element visible.
                            if (zaldatoBitmap == null)
                            {
                                this.isLoading = false;
                                this.image.Source = null;
                                this.OnImageLoadOver(false);
                                return;
                            }
                            this.image.Source = zaldatoBitmap.BitmapSource;
                            this.isLoading = false;
                            this.OnImageLoadOver(true);
                        });
            
                    }, false);
                });
            }
        }

        private void LoadGif(bool firstframe = false)
        {
            if (!this.IsLoaded) return;
            this.isLoading = true;
            // An empty GifUrl reports failure at once without starting a task; reached from
            // LoadPng with firstframe true, this covers the case where neither URL is set.
            if (string.IsNullOrEmpty(this.GifUrl))
            {
                this.OnImageLoadOver(false);
                this.isLoading = false;
                return;
            }

            var url = this.GifUrl;

            Task.Factory.StartNew(() =>
            {
                ImageLoader.Instance.LoadImageV2(url, (zaldatoBitmap, Key) =>
                {
                    Utils.BeginInvokeOnUI(() =>
                    {
                        if (zaldatoBitmap == null)
                        {
                            this.isLoading = false;
                            this.image.Source = null;
                            this.OnImageLoadOver(false);
                            return;
                        }

                        // firstframe is passed only by LoadPng when PngUrl is empty; the bitmap is
                        // shown still and no animation is attached.
                        if(firstframe)
                        {
                            this.OnImageLoadOver(true);
                            this.isLoading = false;
                            this.image.Source = zaldatoBitmap.BitmapSource;
                            return;
                        }

                        // OnImageLoadOver(true) runs before the frame is built, so a failure in
                        // BitmapFrame.Create switches the buys element back to visible in the
                        // catch block.
                        if (zaldatoBitmap.IsGif)
                        {
                            OnImageLoadOver(true);
                            this.isLoading = false;

                            try
                            {
                                // BitmapCacheOption.OnLoad reads the stream at once, so
                                // disposing it after this block leaves the frame usable.
                                using (MemoryStream ms = new MemoryStream(zaldatoBitmap.Bytes))
                                {
                                    BitmapFrame bitmap = System.Windows.Media.Imaging.BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                                    // The decoded frame goes to ImageBehavior.SetAnimatedSource,
                                    // which runs the GIF animation on the image element.
                                    ImageBehavior.SetAnimatedSource(image, bitmap);
                                }
                            }
                            catch(Exception)
                            {
                                OnImageLoadOver(false);
                            }
                        }
                    });
                }, false);
            });

        }

        /// <summary>
        /// The buys element is hidden after a successful load and shown after a failure; no other
        /// code in this class changes its visibility.
        /// </summary>
        internal void OnImageLoadOver(bool success)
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
        /// Clearing both sources leaves image.Source null, which is the condition the Loaded
        /// handler checks before loading again.
        /// </summary>
        private void Dispose()
        {
            ImageBehavior.SetAnimatedSource(this.image, null);
            this.image.Source = null;
        }
    }
}
