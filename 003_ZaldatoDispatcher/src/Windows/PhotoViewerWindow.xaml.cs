/*
 * Shows photos, including GIFs, in one reused viewer window, either from a bare URL or from a
 * Photo inside a PhotoStream that enables left and right navigation. Both View overloads reset the
 * shared instance's state, show it and call ViewPhoto. ViewPhoto sizes and reloads the image and,
 * when log input was given, caches a tracking module that the load callback completes and reports.
 * Navigation builds fresh log input, then re-enters View for photos or hides the window and hands
 * videos to the video player. Closing only hides the window, so later calls reuse the same
 * instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Zaldato.ZalteLio;
using Zaldato.ZalteLio.Modules;
using Zaldato.CommonHelper;
using Zaldato.DataCommon;
using Zaldato.DataModel.Models.Messages;
using Zaldato.Dispatcher.Loader;
using Zaldato.Language;

namespace Zaldato.Dispatcher.Windows
{
    /// <summary>
    /// PhotoViewerWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PhotoViewerWindow : Window
    {
        /// <summary>
        /// Created lazily by View and never set back to null, so every call shares one window
        /// together with its photo, stream, log input and module cache.
        /// </summary>
        static PhotoViewerWindow viewerInstance;
        PhotoStream photoStream;
        Photo photo;
        MediaMessageShowModuleInput logInput;

        /// <summary>
        /// 迫踪日志使用
        /// </summary>
        string Buid
        {
            get
            {
                // Prefers a non-empty Buid from the log input, falls back to the stream's Buid,
                // and otherwise returns an empty string.
                if (logInput != null && !String.IsNullOrEmpty(logInput.Buid))
                {
                    return logInput.Buid;
                }
                else if (photoStream != null)
                {
                    return photoStream.Buid;
                }
                return "";
            }
        }

        /// <summary>
        /// 迫踪日志使用
        /// </summary>
        ulong StartTs
        {
            get
            {
                // A ClickStartTs of 0 counts as unset, so each read without it returns a fresh
                // server timestamp.
                if (logInput != null && logInput.ClickStartTs > 0)//优先使用消息的时间戳
                {
                    return logInput.ClickStartTs;
                }
                //使用调用处的时间戳
                return ServerTsCalcuator.NowServerTimeStamp();
            }
        }

        /// <summary>
        /// 显示照片，也可以显示GIF照片
        /// </summary>
        /// <param name="source"></param>
        /// <param name="orientation"></param>
        /// <param name="imageWidth">图片宽度，像素，默认2560</param>
        /// <param name="imageHeight">图片高度，像素，默认1440</param>
        /// <param name="logInput">埋点日志参数</param>
        public static void View(string source, int orientation = 0, int imageWidth = 2560, int imageHeight = 1440, MediaMessageShowModuleInput logInput = null)
        {
            // The URL overload clears photo and stream, which hides the arrows and makes the arrow
            // handlers do nothing.
            if (viewerInstance == null) viewerInstance = new PhotoViewerWindow();
            viewerInstance.Owner = Application.Current.MainWindow;
            viewerInstance.logInput = logInput;
            viewerInstance.photoStream = null;
            viewerInstance.photo = null;
            // The window is shown before ViewPhoto, which bounds the image by the window's
            // ActualWidth and ActualHeight.
            viewerInstance.Show();

            // Non-positive sizes fall back to 2560 by 1440: for example, a width of 0 becomes 2560
            // and a height of -1 becomes 1440.
            viewerInstance.ViewPhoto(source, orientation, imageWidth > 0 ? imageWidth : 2560, imageHeight > 0 ? imageHeight : 1440);
        }

        /// <summary>
        /// 显示照片，也可以显示GIF照片
        /// </summary>
        /// <param name="photo"></param>
        /// <param name="photoStream"></param>
        /// <param name="logInput">埋点日志参数</param>
        public static void View(Photo photo, PhotoStream photoStream, MediaMessageShowModuleInput logInput = null)
        {
            if (viewerInstance == null) viewerInstance = new PhotoViewerWindow();
            viewerInstance.Owner = Application.Current.MainWindow;
            viewerInstance.logInput = logInput;
            viewerInstance.photoStream = photoStream;
            viewerInstance.photo = photo;
            viewerInstance.Show();

            // photo is dereferenced here, so it must not be null. A photo with unknown size gets
            // the same 2560 by 1440 defaults.
            viewerInstance.ViewPhoto(photo.PhotoUrl, 0, photo.Width > 0 ? photo.Width : 2560, photo.Height > 0 ? photo.Height : 1440);
        }

        public static void HideInstance()
        {
            // Does nothing if no viewer has been created yet.
            if (viewerInstance != null) viewerInstance.HideWindow();
        }
        /// <summary> key：图片地址 </summary>
        Dictionary<string, PhotoMessageShowModule> zensalioModules = new Dictionary<string, PhotoMessageShowModule>();
        PhotoViewerWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 创建迫踪日志
        /// </summary>
        PhotoMessageShowModule CreateZensalioLogIfNeed()
        {
            // Without log input no module is built, and ViewPhoto then records nothing for the
            // load.
            if (logInput != null)
            {
                return new PhotoMessageShowModule()
                {
                    TraceId = logInput.TraceId,
                    MsgBuid = this.Buid,
                    UrlSourceId = logInput.PhotoSourceId,
                    PhotoType = PhotoTypes.IMG,
                    StartTs = StartTs.ToString(),
                    Page = PhotoPages.Chat_Page,
                    PhotoDispType = logInput.IsClick ? MediaDisplayTypes.Click : MediaDisplayTypes.Show,
                };
            }
            return null;
        }

        private void ViewPhoto(string source, int orientation, int imageWidth, int imageHeight)
        {
            // Each side is clamped to the smaller of window and image: a 1200-pixel-wide window
            // with a 2560-pixel image gives width 1200. Uniform stretch keeps the aspect ratio
            // inside that box.
            zaldatoImage.Width = Math.Min(this.ActualWidth, imageWidth);
            zaldatoImage.Height = Math.Min(this.ActualHeight, imageHeight);
            zaldatoImage.Stretch = System.Windows.Media.Stretch.Uniform;
            zaldatoImage.Url = source;

            var module = this.CreateZensalioLogIfNeed();
            if (module != null)
            {
                // The key is the loader's source path, which the reload callback receives to find
                // this module again.
                module.Channel = ImageLoader.Instance.GetChannel(source, false);
                var key = ImageLoader.Instance.GetSourcePath(source);
                // Only the first module per key is kept until HideWindow clears the cache, so
                // reopening the same source keeps the earlier module.
                if (!zensalioModules.ContainsKey(key))//这里会缓存
                {
                    zensalioModules.Add(key, module);
                }
            }

            // On load, a cached module gets its render end time and is marked suc with size,
            // floored pixel dimensions and cache type, or nop with zeros if no bitmap came back,
            // then is reported. Reported modules stay in the cache.
            this.zaldatoImage.ReloadImage(null, (image, key) => {

                if (this.zensalioModules.TryGetValue(key, out var m) )
                {
                    m.RenderEndTs = ServerTsCalcuator.NowServerTimeStamp().ToString();
                    if (image != null && image.BitmapSource != null)
                    {
                        m.Result = "suc";
                        m.Size = image.Size.ToString();
                        m.TargetWidth = Math.Floor(image.BitmapSource.Width).ToString();
                        m.TargetHeight = Math.Floor(image.BitmapSource.Height).ToString();
                        m.CacheType = image.CacheType.ToString();
                    }
                    else
                    {
                        m.Result = "nop";
                        m.Size = "0";
                        m.TargetWidth = "0";
                        m.TargetHeight = "0";
                    }
                    ZalteLioManager.Instance.ReadyReport(m, false);
                }
            });
            // Hidden rather than Collapsed, so the arrows keep their layout space when there is no
            // stream.
            this.leftArrow.Visibility = this.rightArrow.Visibility = this.photoStream != null ? Visibility.Visible : Visibility.Hidden;

        }

        /// <summary>
        /// 关闭窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            this.HideWindow();
            // Cancelling the close keeps the single instance alive for reuse.
            e.Cancel = true;
        }

        /// <summary>
        /// 显示下一张照片
        /// </summary>
        private void ShowNext()
        {
            // IndexOf returns -1 when the current photo is not in the list, which makes the next
            // index 0 and opens the first item. On the last of 3 photos the index is 3 and nothing
            // happens.
            var index = this.photoStream.Photos.IndexOf(this.photo) + 1;
            if (index >= 0 && index < this.photoStream.Photos.Count)
            {
                var nextPhoto = this.photoStream.Photos[index];

                // The new log input keeps the Buid but is marked as not clicked and stamped with
                // the current time. Other fields start at their defaults.
                var logInput = new MediaMessageShowModuleInput()
                {
                    Buid = this.Buid,
                    IsClick = false,
                    ClickStartTs = ServerTsCalcuator.NowServerTimeStamp()
                };

                if (nextPhoto.Type == PhotoType.Video)
                {
                    // Image disposal and cache clearing happen at once, and only the Hide itself
                    // waits 200 ms while the video player takes over.
                    this.HideWindow(200);
                    logInput.VideoId = nextPhoto.VideoUrl;
                    VideoPlayerHelper.Instance.Play(nextPhoto, photoStream, logInput);
                }
                else
                {
                    // Re-entering View reuses this same instance and replaces its photo, stream
                    // and log input.
                    PhotoViewerWindow.View(nextPhoto, this.photoStream, logInput);
                }
            }
        }

        /// <summary>
        /// 显示上一张照片
        /// </summary>
        private void ShowPrevious()
        {
            // On the first photo the index becomes -1, and for a photo that is not in the list it
            // becomes -2, so both fail the range check.
            var index = this.photoStream.Photos.IndexOf(this.photo) - 1;
            if (index >= 0 && index < this.photoStream.Photos.Count)
            {
                var previousPhoto = this.photoStream.Photos[index];

                var logInput = new MediaMessageShowModuleInput()
                {
                    Buid = this.Buid,
                    IsClick = false,
                    ClickStartTs = ServerTsCalcuator.NowServerTimeStamp()
                };
                if (previousPhoto.Type == PhotoType.Video)
                {
                    this.HideWindow(200);
                    logInput.VideoId = previousPhoto.VideoUrl;
                    VideoPlayerHelper.Instance.Play(previousPhoto, photoStream, logInput);
                }
                else
                {
                    PhotoViewerWindow.View(previousPhoto, this.photoStream, logInput);
                }
            }
        }

        /// <summary>
        /// 隐藏窗口
        /// </summary>
        private void HideWindow(int delay = 0)
        {
            // viewerInstance is this same window, since it is the only instance ever created.
            viewerInstance.Owner = null;
            this.zaldatoImage.Dispose();
            // Clearing the cache means pending load callbacks find no module and report nothing.
            zensalioModules.Clear();
            if (delay == 0)
            {
                this.Hide();
            }
            else
            {
                // Hide runs later through Utils.DelayExecute.
                Utils.DelayExecute(delay, () => this.Hide());
            }
        }

        private void leftArrow_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Views opened from a bare URL have no stream, so clicks on the arrows are ignored.
            if (this.photoStream != null) this.ShowPrevious();
        }

        private void rightArrow_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.photoStream != null) this.ShowNext();
        }

        private void closeButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.HideWindow();
            // Marked handled so the click goes no further.
            e.Handled = true;
        }
    }
}
