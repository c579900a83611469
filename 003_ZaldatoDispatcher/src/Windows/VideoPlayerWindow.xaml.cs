/*
 * Plays one video in a window, either from a local file or from a list of photos and videos that
 * the arrows step through, and collects viewing statistics. Playback starts on Loaded: a file Uri
 * is probed directly, while a list item is first downloaded by VideoLoader, with the result and
 * progress passed to the UI thread. Content that VideoHelper flags as H265 is not played here; the
 * window closes and the path goes to Process.Start. A statistics module built from the log input
 * gathers size, timing and result, and is reported when the window hides or moves to another item.
 */
using Zaldato.ZalteLio;
using Zaldato.ZalteLio.Modules;
using Zaldato.CommonHelper;
using Zaldato.CommonLog;
using Zaldato.DataCommon;
using Zaldato.DataModel.Models.Messages;
using Zaldato.Dispatcher.Loader;
using MediaInfoDotNet.Models;
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Zaldato.Dispatcher.Windows
{
    /// <summary>
    /// VideoPlayerWindow.xaml logic
    /// </summary>
    public partial class VideoPlayerWindow : Window
    {
        /// <summary>
        /// Backed by a dependency property whose default is -1; the download callback sets it back
        /// to -1 once loading ends.
        /// </summary>
        public int Progress { get { return (int)this.GetValue(progressProperty); } set { this.SetValue(progressProperty, value); } }
        /// <summary>
        /// The getter calls ToString on the stored value, which defaults to an empty string and
        /// later holds a load failure message.
        /// </summary>
        public string Message { get { return this.GetValue(messageProperty).ToString(); } set { this.SetValue(messageProperty, value); } }
        public static readonly DependencyProperty progressProperty = DependencyProperty.Register("Progress", typeof(int), typeof(VideoPlayerWindow), new FrameworkPropertyMetadata(-1));

        public static readonly DependencyProperty messageProperty = DependencyProperty.Register("Message", typeof(string), typeof(VideoPlayerWindow), new FrameworkPropertyMetadata(string.Empty));

        /// <summary>
        /// True from the start of a list download until the callback for that URL runs; while it is
        /// true the arrow handlers ignore clicks.
        /// </summary>
        bool isLoading;
        Uri playUri;
        int playOrientation;
        /// <summary>
        /// Null means single-file mode: the arrows stay hidden and the arrow handlers do nothing.
        /// </summary>
        PhotoStream photoStream;
        Photo video;
        MediaMessageShowModuleInput logInput;
        /// <summary>
        /// Prefers the log input's Buid, falls back to the stream's, and returns an empty string
        /// when neither exists.
        /// </summary>
        private string Buid
        {
            get
            {
                if (logInput != null && !string.IsNullOrEmpty(logInput.Buid))
                {
                    return logInput.Buid;
                }
                if (photoStream != null)
                {
                    return photoStream.Buid;
                }
                return "";
            }
        }

        VideoMessageShowModule zensalioModule;
        /// <summary>
        /// Both hold ServerTsCalcuator times: startTs comes from the log input's click time, and
        /// firstFrameTs is set when media opens; 0 means not set.
        /// </summary>
        ulong startTs;
        ulong firstFrameTs;

        public VideoPlayerWindow()
        {
            InitializeComponent();
            this.Loaded += (s, e) =>
            {
                this.WindowLoaded();
            };
            this.Unloaded += (s, e) =>
            {
                this.WindowUnloaded();
            };
        }

        public VideoPlayerWindow(Uri source, int orientation, MediaMessageShowModuleInput logInput)
            : this()
        {
            playUri = source;
            playOrientation = orientation;
            photoStream = null;
            video = null;
            this.logInput = logInput;
        }

        public VideoPlayerWindow(Photo video, PhotoStream photoStream, MediaMessageShowModuleInput logInput)
            : this()
        {
            playUri = null;
            playOrientation = 0;
            this.photoStream = photoStream;
            this.video = video;
            this.logInput = logInput;
        }

        /// <summary>
        /// Also resets firstFrameTs, so a new item never reuses the previous one's first-frame
        /// time. With no log input it returns null and sets startTs to 0, which turns off the
        /// MediaOpened timing.
        /// </summary>
        private VideoMessageShowModule CreateZensalioLogIfNeed()
        {
            if (logInput != null)
            {
                startTs = logInput.ClickStartTs;
                firstFrameTs = 0;
                return new VideoMessageShowModule()
                {
                    TraceId = logInput.TraceId,
                    MsgBuid = Buid,
                    PostId = logInput.VideoId,
                    PlayScene = logInput.Buid.IsGroupBuid() ? MediaPlayScene.Group_chat : MediaPlayScene.Chat,
                    VideoDispType = logInput.IsClick ? MediaDisplayTypes.预览 : MediaDisplayTypes.播放
                };
            }
            startTs = 0;
            return null;
        }

        /// <summary>
        /// Watch time counts from the first frame and total time from the click. Example: start
        /// 1000, first frame 1400, now 5400 gives TimeWatch 4000 and TimeTotal 4400; with no first
        /// frame TimeWatch is 0.
        /// </summary>
        private void ReportZensalioLogIfNeed()
        {
            if (zensalioModule != null)
            {
                ulong nowTs = ServerTsCalcuator.NowServerTimeStamp();
                ulong watchTs = firstFrameTs > 0 ? nowTs - firstFrameTs : 0;
                ulong totalDuration;
                // Duration is capped only when its text parses as a whole ulong, so a text such as
                // 12.5 leaves the watch time uncapped.
                if (ulong.TryParse(zensalioModule.Duration, out totalDuration) && watchTs > totalDuration)
                {
                    watchTs = totalDuration;
                }
                zensalioModule.TimeWatch = watchTs.ToString();
                ulong totalTs = nowTs - startTs;
                zensalioModule.TimeTotal = totalTs.ToString();
                ZalteLioManager.Instance.ReadyReport(zensalioModule, false);
            }
        }

        /// <summary>
        /// Handlers are attached here and removed on Unloaded; a file Uri takes priority over a
        /// list.
        /// </summary>
        private void WindowLoaded()
        {
            player.MediaOpened += Player_MediaOpened;
            player.MediaFailed += Player_MediaFailed;
            if (playUri != null)
            {
                PlayWithUri();
            }
            else if (photoStream != null)
            {
                PlayWithPhotoStream();
            }
        }

        private void WindowUnloaded()
        {
            player.MediaOpened -= Player_MediaOpened;
            player.MediaFailed -= Player_MediaFailed;
        }

        private void Player_MediaOpened(object sender, RoutedEventArgs e)
        {
            // Runs only when timing is on (startTs above 0). Example: click at 1000 and open at
            // 1350 store TimeStartPlay as 350.
            if (zensalioModule != null && startTs > 0)
            {
                firstFrameTs = ServerTsCalcuator.NowServerTimeStamp();
                ulong timeStartPlay = firstFrameTs - this.startTs;
                zensalioModule.TimeStartPlay = timeStartPlay.ToString();
            }
        }

        private void Player_MediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            if (zensalioModule != null)
            {
                // Only marks the result; the module is reported later, when the window hides or
                // switches items.
                zensalioModule.Result = "nop";
            }
            LogHelper.Error("play video error, reason = " + e.ErrorException.Message);
        }

        private void PlayWithUri()
        {
            zensalioModule = null;
            // A null info still plays, but the size, bitrate and duration fields stay unset.
            VideoStream info = VideoHelper.GetVideoInfo(playUri.LocalPath, out bool isH265);
            if (isH265)
            {
                // The module stays null on this path, so closing the window reports nothing.
                PlayLoadedVideoH265(playUri, playOrientation);
            }
            else
            {
                zensalioModule = CreateZensalioLogIfNeed();
                if (zensalioModule != null && info != null)
                {
                    zensalioModule.Bitrate = info.BitRate;
                    zensalioModule.Size = info.Size.ToString();
                    zensalioModule.VideoWidth = info.Width.ToString();
                    zensalioModule.VideoHeight = info.Height.ToString();
                    // Duration is stored as the value divided by 1000.0, so 12500 becomes the text
                    // 12.5.
                    zensalioModule.Duration = (info.Duration / 1000.0).ToString();
                }
                PlayLoadedVideo(playUri, playOrientation);
            }
        }

        public void PlayWithPhotoStream()
        {
            zensalioModule = null;
            isLoading = true;
            zensalioModule = CreateZensalioLogIfNeed();
            // Captured so the callback can check that its key belongs to this URL.
            string currentUrl = video.VideoUrl;
            VideoLoader.Instance.LoadVideo(currentUrl, (failReason, localPath, key, cacheType) =>
            {
                Utils.InvokeOnUI(() =>
                {
                    // A result whose key differs from Pixel.FixPixelId of this URL is dropped and
                    // leaves isLoading set.
                    if (Pixel.FixPixelId(currentUrl) != key)
                    {
                        return;
                    }
                    isLoading = false;
                    Progress = -1;
                    if (failReason != null)
                    {
                        // A failed load drops the module so nothing is reported, and shows the
                        // loader's message instead.
                        zensalioModule = null;
                        Message = VideoLoader.GetFailMessage(failReason);
                    }
                    else
                    {
                        VideoStream info = VideoHelper.GetVideoInfo(localPath, out bool isH265);
                        if (isH265)
                        {
                            // As in PlayWithUri, H265 content skips statistics and leaves the
                            // player.
                            zensalioModule = null;
                            PlayLoadedVideoH265(new Uri(localPath), 0);
                        }
                        else
                        {
                            if (zensalioModule != null && info != null)
                            {
                                zensalioModule.Bitrate = info.BitRate;
                                zensalioModule.Size = info.Size.ToString();
                                zensalioModule.VideoWidth = info.Width.ToString();
                                zensalioModule.VideoHeight = info.Height.ToString();
                                zensalioModule.Duration = (info.Duration / 1000.0).ToString();
                            }
                            PlayLoadedVideo(new Uri(localPath), 0);
                        }
                    }
                });
            }, (progress =>
            {
                // Progress uses BeginInvokeOnUI, so updates are queued without waiting, while the
                // final result uses InvokeOnUI.
                Utils.BeginInvokeOnUI(() =>
                {
                    video.DownloadProgress = progress;
                    Progress = progress;
                });
            }), false, false);
        }

        private void PlayLoadedVideo(Uri source, int orientation)
        {
            // Arrows show only in list mode.
            leftArrow.Visibility = rightArrow.Visibility = photoStream != null ? Visibility.Visible : Visibility.Hidden;
            // RotateTransform takes degrees; as a LayoutTransform the layout rotates with the
            // video.
            player.LayoutTransform = new RotateTransform(orientation);
            player.Source = source;
            player.Play();
        }

        private void PlayLoadedVideoH265(Uri source, int orientation)
        {
            // Closes the window, reporting any module first, before giving the path to
            // Process.Start.
            HideWindow(0, true);
            Process.Start(source.LocalPath);
        }


        private void DisposeIfNeed()
        {
            // Runs before switching items and before closing.
            player.Stop();
            player.Source = null;
        }

        private void ShowNext()
        {
            // If the current video is not in the list, IndexOf gives -1, so index becomes 0 and
            // the first item is chosen.
            int index = photoStream.Photos.IndexOf(video) + 1;
            if (index >= 0 && index < photoStream.Photos.Count)
            {
                Photo nextVideo = photoStream.Photos[index];
                if (nextVideo.Type == PhotoType.Video)
                {
                    // Buid in this initializer is read before logInput is replaced, so the next
                    // item keeps the same Buid; ClickStartTs makes its timing start at the arrow
                    // click.
                    logInput = new MediaMessageShowModuleInput()
                    {
                        Buid = Buid,
                        IsClick = false,
                        ClickStartTs = ServerTsCalcuator.NowServerTimeStamp(),
                        VideoId = nextVideo.VideoUrl
                    };
                    playUri = null;
                    playOrientation = 0;
                    video = nextVideo;
                    // Must run before PlayWithPhotoStream, which replaces the module and startTs
                    // of the item being left.
                    ReportZensalioLogIfNeed();
                    DisposeIfNeed();
                    PlayWithPhotoStream();
                }
                else
                {
                    // Statistics are reported at once; the window closes 200 ms later while the
                    // photo viewer opens for the photo.
                    HideWindow(200, true);
                    MediaMessageShowModuleInput input = new MediaMessageShowModuleInput()
                    {
                        Buid = Buid,
                        IsClick = false,
                        ClickStartTs = ServerTsCalcuator.NowServerTimeStamp()
                    };
                    PhotoViewerWindow.View(nextVideo, photoStream, input);
                }
            }
        }

        private void ShowPrevious()
        {
            // If the current video is not in the list, index becomes -2, fails the range check and
            // nothing happens.
            int index = photoStream.Photos.IndexOf(video) - 1;
            if (index >= 0 && index < photoStream.Photos.Count)
            {
                Photo prevVideo = photoStream.Photos[index];
                if (prevVideo.Type == PhotoType.Video)
                {
                    logInput = new MediaMessageShowModuleInput()
                    {
                        Buid = Buid,
                        IsClick = false,
                        ClickStartTs = ServerTsCalcuator.NowServerTimeStamp(),
                        VideoId = prevVideo.VideoUrl
                    };
                    playUri = null;
                    playOrientation = 0;
                    video = prevVideo;
                    ReportZensalioLogIfNeed();
                    DisposeIfNeed();
                    PlayWithPhotoStream();
                }
                else
                {
                    HideWindow(200, true);
                    MediaMessageShowModuleInput input = new MediaMessageShowModuleInput()
                    {
                        Buid = Buid,
                        IsClick = false,
                        ClickStartTs = ServerTsCalcuator.NowServerTimeStamp()
                    };
                    PhotoViewerWindow.View(prevVideo, photoStream, input);
                }
            }
        }

        /// <summary>
        /// With a delay, statistics are reported now and the delayed call passes false, so a
        /// closing is never reported twice.
        /// </summary>
        private void HideWindow(int delay = 0, bool needZensalioLog = true)
        {
            if (needZensalioLog)
            {
                ReportZensalioLogIfNeed();
            }
            if (delay == 0)
            {
                DisposeIfNeed();
                this.Close();
            }
            else
            {
                // Example: HideWindow(200, true) reports at once, then about 200 ms later calls
                // HideWindow(0, false), which stops playback and closes.
                Utils.DelayExecute(delay, () =>
                {
                    HideWindow(0, false);
                });
            }
        }

        private void closeButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            HideWindow(0, true);
            // Marks the click handled so it goes no further.
            e.Handled = true;
        }

        private void leftArrow_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (isLoading)
            {
                return;
            }
            if (photoStream != null)
            {
                ShowPrevious();
            }
        }

        private void rightArrow_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (isLoading)
            {
                return;
            }
            if (photoStream != null)
            {
                ShowNext();
            }
        }

        private void root_Closed(object sender, EventArgs e)
        {
            // Gives focus back to the owner; VideoPlayerHelper always sets Owner to the main
            // window.
            this.Owner.Activate();
        }
    }

    public class VideoPlayerHelper
    {
        /// <summary>
        /// The instance is made on the first read and reused afterwards.
        /// </summary>
        public static VideoPlayerHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new VideoPlayerHelper();
                }
                return instance;
            }
        }

        private static VideoPlayerHelper instance = null;

        public void Play(Uri source, int orientation, MediaMessageShowModuleInput logInput)
        {
            // Checked before any window exists, so such a file never opens a player window.
            if (VideoHelper.CheckVideoIsH265(source.LocalPath))
            {
                Process.Start(source.LocalPath);
            }
            else
            {
                VideoPlayerWindow videoPlayerWindow = new VideoPlayerWindow(source, orientation, logInput)
                {
                    Owner = Application.Current.MainWindow
                };
                videoPlayerWindow.Show();
                videoPlayerWindow.Activate();
            }
        }

        public void Play(Photo video, PhotoStream photoStream, MediaMessageShowModuleInput logInput)
        {
            // No H265 check here; the window checks after the download ends.
            VideoPlayerWindow videoPlayerWindow = new VideoPlayerWindow(video, photoStream, logInput)
            {
                Owner = Application.Current.MainWindow
            };
            videoPlayerWindow.Show();
            videoPlayerWindow.Activate();
        }
    }
}
