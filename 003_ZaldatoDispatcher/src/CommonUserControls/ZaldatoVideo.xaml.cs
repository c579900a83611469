/*
 * Shows a video's thumbnail by loading ThumbUrl through ImageLoader into the thumbnail image. A
 * URL change starts a load only once the control is loaded. Otherwise the Loaded handler starts
 * one later, provided a URL is set, nothing is shown yet and no load is marked in progress. The
 * load runs on a background task. Its callback, wrapped in Utils.BeginInvokeOnUI, writes the
 * bitmap into thumbnail and clears isLoading. When the loader hands back null, the callback clears
 * the thumbnail instead.
 */
using System.Windows;
using System.Windows.Controls;
using Zaldato.CommonHelper;
using Zaldato.Dispatcher.Loader;
using Zaldato.CommonHelper.Collections;
using System;
using System.Threading.Tasks;
using Zaldato.CommonLog;

namespace Zaldato.Dispatcher.CommonUserControls
{
    /// <summary>
    /// ZaldatoVideo.xaml 的交互逻辑
    /// </summary>
    public partial class ZaldatoVideo : UserControl
    {
        public static readonly DependencyProperty VideoCornerRadiusProperty = DependencyProperty.Register("VideoCornerRadius", typeof(double), typeof(ZaldatoVideo), new PropertyMetadata(0.0));
        /// <summary>
        /// Progress defaults to -1 and both progress sizes to 46. Of the properties here, only
        /// ThumbUrl is read by this class's code.
        /// </summary>
        public static readonly DependencyProperty ProgressProperty = DependencyProperty.Register("Progress", typeof(int), typeof(ZaldatoVideo), new PropertyMetadata(-1));
        public static readonly DependencyProperty ProgressWidthProperty = DependencyProperty.Register("ProgressWidth", typeof(double), typeof(ZaldatoVideo), new PropertyMetadata(46.0));
        public static readonly DependencyProperty ProgressHeightProperty = DependencyProperty.Register("ProgressHeight", typeof(double), typeof(ZaldatoVideo), new PropertyMetadata(46.0));
        public static readonly DependencyProperty VideoUrlProperty = DependencyProperty.Register("VideoUrl", typeof(string), typeof(ZaldatoVideo), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty ThumbUrlProperty = DependencyProperty.Register("ThumbUrl", typeof(string), typeof(ZaldatoVideo), new PropertyMetadata(string.Empty, OnThumbUrlPropertyChanged));
        public ZaldatoVideo()
        {
            InitializeComponent();
            // Covers a ThumbUrl set before the control was loaded, since LoadThumb ignores calls
            // until IsLoaded is true.
            Loaded += (s, e) =>
            {
                if (!string.IsNullOrEmpty(ThumbUrl) && thumbnail.Source == null && !this.isLoading)
                {
                    LoadThumb();
                }
            };
        }

        public double VideoCornerRadius
        {
            get
            {
                return (double)this.GetValue(VideoCornerRadiusProperty);
            }
            set
            {
                this.SetValue(VideoCornerRadiusProperty, value);
            }
        }

        public int Progress
        {
            get
            {
                return (int)this.GetValue(ProgressProperty);
            }
            set
            {
                this.SetValue(ProgressProperty, value);
            }
        }
        public double ProgressWidth
        {
            get
            {
                return (double)this.GetValue(ProgressWidthProperty);
            }
            set
            {
                this.SetValue(ProgressWidthProperty, value);
            }
        }

        public double ProgressHeight
        {
            get
            {
                return (double)this.GetValue(ProgressHeightProperty);
            }
            set
            {
                this.SetValue(ProgressHeightProperty, value);
            }
        }
        public string VideoUrl
        {
            get
            {
                return (string)this.GetValue(VideoUrlProperty);
            }
            set
            {
                this.SetValue(VideoUrlProperty, value);
            }
        }

        public string ThumbUrl
        {
            get
            {
                return (string)this.GetValue(ThumbUrlProperty);
            }
            set
            {
                this.SetValue(ThumbUrlProperty, value);
            }
        }

        /// <summary>
        /// Every change of ThumbUrl, including a change to empty, goes through LoadThumb.
        /// </summary>
        private static void OnThumbUrlPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var zaldatoVideo = d as ZaldatoVideo;
            if (zaldatoVideo != null)
            {
                zaldatoVideo.LoadThumb();
            }
        }

        private void LoadThumb()
        {
            if (!this.IsLoaded)
            {
                return;
            }
            isLoading = true;
            if (string.IsNullOrEmpty(ThumbUrl))
            {
                return;
            }
            // The URL is copied into a local, so the background task never reads the dependency
            // property, which only the owning thread may access.
            String url = ThumbUrl;
            Task.Factory.StartNew(() =>
            {
                ImageLoader.Instance.LoadImage(url, (zaldatoBitmap, key) =>
                {
                    Utils.BeginInvokeOnUI(() =>
                     {
                         // A null bitmap clears the thumbnail instead of keeping an older image.
                         if (zaldatoBitmap == null)
                         {
                             isLoading = false;
                             thumbnail.Source = null;
                             return;
                         }
                         thumbnail.Source = zaldatoBitmap.BitmapSource;
                         isLoading = false;
                     });
                });
            });
        }
        /// <summary>
        /// Set when a load starts and cleared in the load callback; the Loaded handler checks it so
        /// it does not start a second load.
        /// </summary>
        private bool isLoading = false;
    }
}
