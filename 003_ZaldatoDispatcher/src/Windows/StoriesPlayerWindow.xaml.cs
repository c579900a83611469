/*
 * Plays a list of stories (videos, photos or links) in one lazily created window owned by the main
 * window. Play keeps only unviewed stories when there are any, and PlayStories drops unsupported
 * types and starts at index 0. PlayStory rebinds DataContext, tells the StoriesWorker which story
 * is current, and routes it to local video playback, a video download, or an image or link
 * display, each of which marks the story viewed. Stories advance when a video ends or the root is
 * clicked. Hiding resets the worker's current story to null and stops the player instead of
 * closing. Replies and the heart reaction hide the window first, then send the reply, log it and
 * start the comment action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Zaldato.ZalteLio;
using Zaldato.ZalteLio.Modules;
using Zaldato.ZalteLio.Workers;
using Zaldato.CommonHelper;
using Zaldato.CommonHelper.Collections;
using Zaldato.DataCommon;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Point = System.Drawing.Point;
using Zaldato.DataModel.Structs;
using Zaldato.Dispatcher.Loader;
using Zaldato.Language;
using Newtonsoft.Json.Linq;

namespace Zaldato.Dispatcher.Windows
{
    public partial class StoriesPlayerWindow
    {
        /// <summary>
        /// Never set back to null, and Window_Closing cancels closing, so all calls share this
        /// window.
        /// </summary>
        private static StoriesPlayerWindow instance;
        private Stopwatch watch = new Stopwatch();

        private StoriesPlayerWindow()
        {
            InitializeComponent();
        }

        private static StoriesPlayerWindow Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new StoriesPlayerWindow();
                    // The owner is set once, when the instance is created.
                    instance.Owner = Application.Current.MainWindow;
                }

                return instance;
            }
        }

        /// <summary>
        /// Only supported stories, in play order; currentStoryIndex indexes into this list.
        /// </summary>
        private IList<Story> stories;
        private int currentStoryIndex;
        /// <summary>
        /// Passed to the StoriesWorker with each story.
        /// </summary>
        private ZalteLio.Modules.StoriesModule.SourceEnum viewSource;

        /// <summary>
        /// The bound story; null before anything has played.
        /// </summary>
        private Story Story => (Story)this.DataContext;

        public static void Play(List<Story> stories)
        {
            // If any story is unviewed, only the unviewed ones play: of 3 stories with 1 unviewed,
            // just that 1 plays. If all are viewed, the full list replays.
            if (stories.FirstOrDefault(x => !x.IsViewed) != null)
            {
                stories = stories.Where(x => !x.IsViewed).ToList();
            }

            Instance.PlayStories(stories, ZalteLio.Modules.StoriesModule.SourceEnum.SourceFeeds);
        }

        public static void Play(Story story, ZalteLio.Modules.StoriesModule.SourceEnum viewSource)
        {
            // A single story plays with a source chosen by the caller.
            Instance.PlayStories(new List<Story>() { story }, viewSource);
        }

        private void PlayStories(IList<Story> stories, ZalteLio.Modules.StoriesModule.SourceEnum viewSource)
        {
            this.currentStoryIndex = 0;
            this.stories = stories.Where(v => this.IsSupportedStory(v)).ToList();

            // If nothing is supported, it returns without showing the window, but the index has
            // already been reset and the list emptied.
            if (this.stories.Count == 0) return;

            this.viewSource = viewSource;
            this.PlayStory(this.stories[0]);
        }

        private bool IsSupportedStory(Story story)
        {
            return story.IsVideo || story.IsPhoto || story.IsLink;
        }

        private void PlayStory(Story story)
        {
            // Clears the reply box and stops any running video before rebinding, so text and
            // playback do not carry over to the next story.
            messageTextBox.Clear();
            this.player.Stop();
            this.DataContext = story;

            ZalteLioManager.Instance.GetWorker<StoriesWorker>().SetNewStory(story, this.viewSource);

            if (story.IsVideo)
            {
                // A missing local file shows the window first, so progress from the download is
                // visible.
                if (!String.IsNullOrEmpty(story.LocalFilePath) && File.Exists(story.LocalFilePath))
                {
                    this.PlayLoadedVideoStory(story);
                }
                else
                {
                    this.Show();
                    this.DownLoadVideoStory(story);
                }
            }
            else if (story.IsPhoto)
            {
                this.PlayImageStory(story);
            }
            else if (story.IsLink)
            {
                this.PlayLinkStory(story);
            }
            // Focus goes to the reply box so the user can type at once.
            this.messageTextBox.Focus();
        }

        private void DownLoadVideoStory(Story story)
        {
            // Completion runs on the UI thread. A DownloadProgress of -1 marks the download done,
            // and a deleted or not_found result raises StoryFileNotFound.
            Action<string, string, string, CacheType> completedAction = (failReason, localPath, key, cacheType) =>
            {
                Utils.BeginInvokeOnUI(() =>
                {
                    story.DownloadProgress = -1;
                    story.LocalFilePath = localPath;

                    if (failReason == "deleted" || failReason == "not_found")
                    {
                        Manager.Instance.Plug.StartHandle(HandleTypes.StoryFileNotFound, new HandleParamer { Target = story });
                    }

                    if (!String.IsNullOrEmpty(story.LocalFilePath) && File.Exists(story.LocalFilePath))
                    {
                        // Plays only if the window is still visible and still bound to a story
                        // with the same KeyID, so a late download does not replace what the user
                        // moved on to.
                        if (this.IsVisible && Story != null && Story.KeyID.Equals(story.KeyID))
                        {
                            this.PlayLoadedVideoStory(story);
                        }
                    }
                });
            };

            // Each progress percent is pushed to the story on the UI thread.
            Action<int> progressAction = (percent) =>
            {
                Utils.BeginInvokeOnUI(() =>
                {
                    story.DownloadProgress = percent;
                });
            };

            VideoLoader.Instance.LoadVideo(story.Url, completedAction, progressAction, false, false);
        }

        private void PlayLoadedVideoStory(Story story)
        {
            this.PlayVideo(new Uri(story.LocalFilePath));
            // Marking as viewed follows the play call, including when PlayVideo hands an H265 file
            // off instead of playing it.
            Manager.Instance.Plug.StartHandle(HandleTypes.MarkStoryAsViewed, new HandleParamer { Model = story });
        }

        private void PlayImageStory(Story story)
        {
            image.Url = story.PhotoUrlLarge;
            this.Show();

            // If the image is not loaded yet, the story is marked viewed in the reload's first
            // callback, and only if it is still the bound story. Otherwise it is marked at once.
            if (!image.IsLoaded)
            {
                image.ReloadImage(() => {
                    if (story == Story)
                    {
                        Manager.Instance.Plug.StartHandle(HandleTypes.MarkStoryAsViewed, new HandleParamer { Model = story });
                    }
                }, null);
            }
            else
            {
                Manager.Instance.Plug.StartHandle(HandleTypes.MarkStoryAsViewed, new HandleParamer { Model = story });
            }
        }

        private void PlayLinkStory(Story story)
        {
            linkImage.Url = story.PhotoUrlLarge;
            this.Show();

            // Same rule as for photos, using linkImage.
            if (!linkImage.IsLoaded)
            {
                linkImage.ReloadImage(() => {
                    if (story == Story)
                    {
                        Manager.Instance.Plug.StartHandle(HandleTypes.MarkStoryAsViewed, new HandleParamer { Model = story });
                    }
                }, null);
            }
            else
            {
                Manager.Instance.Plug.StartHandle(HandleTypes.MarkStoryAsViewed, new HandleParamer { Model = story });
            }
        }

        private void PlayVideo(Uri source)
        {
            // H265 files are not played in the window: it hides and passes the local path to
            // Process.Start.
            if (VideoHelper.CheckVideoIsH265(source.LocalPath))
            {
                HideWindow();
                Process.Start(source.LocalPath);
                return;
            }

            // The player is stopped before its Source changes.
            this.player.Stop();

            this.player.Source = source;
            this.Show();
            this.player.Play();
        }

        private void Player_MediaEnded(object sender, System.Windows.RoutedEventArgs e)
        {
            this.currentStoryIndex++;

            // Past the last story the window hides; otherwise the next story plays.
            if (this.currentStoryIndex >= this.stories.Count)
            {
                this.HideWindow(videoEnded: true);
            }
            else
            {
                this.PlayStory(this.stories[this.currentStoryIndex]);
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.HideWindow();
            e.Cancel = true;
        }

        private void root_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clicking on the last story hides the window: with 3 stories, index 2 hides, while
            // index 0 moves on to index 1.
            if (currentStoryIndex == this.stories.Count - 1)
            {
                // the last story, close window
                HideWindow();
                e.Handled = true;
                return;
            }

            this.currentStoryIndex++;

            if (this.currentStoryIndex >= this.stories.Count)
            {
                this.HideWindow(videoEnded: true);
            }
            else
            {
                this.PlayStory(this.stories[this.currentStoryIndex]);
            }
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Escape hides the window and consumes the key.
                this.HideWindow();
                e.Handled = true;
            }
        }

        private void HideWindow(bool videoEnded = false)
        {
            // Resetting the worker's current story to null ends tracking of the story that was
            // showing.
            ZalteLioManager.Instance.GetWorker<StoriesWorker>().SetNewStory(null, ZalteLio.Modules.StoriesModule.SourceEnum.SourceFeeds);

            this.player.Stop();
            // Clearing Source lets go of the media after stopping.
            this.player.Source = null;
            this.Hide();
        }

        private void Link_Click(object sender, MouseButtonEventArgs e)
        {
            // Opens the link, logs the click, marks the story viewed, then hides.
            Utils.OpenUrl(Story.Link);
            Manager.Instance.Plug.Log(LogTypes.Operation, new ActionParamer { Str0 = "stories", Str1 = "clicked_link" });
            Manager.Instance.Plug.StartHandle(HandleTypes.MarkStoryAsViewed, new HandleParamer { Model = Story });
            this.HideWindow();
            e.Handled = true;
        }

        private void MessageTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter sends the reply.
            if (e.Key == Key.Return)
            {
                SendReply();
            }
        }

        private void SendReply_Click(object sender, EventArgs e)
        {
            SendReply();
        }

        private void SendReply()
        {
            // Empty text is ignored. HideWindow does not clear the text box, so the message is
            // still readable after hiding.
            if (!string.IsNullOrEmpty(messageTextBox.Text))
            {
                HideWindow();
                var message = messageTextBox.Text;
                Manager.Instance.Plug.StartHandle(HandleTypes.SendStoryReply, new HandleParamer { Str0 = message, Model = Story, BoolValue0 = true });
                Manager.Instance.Plug.Log(LogTypes.Operation, new ActionParamer { Str0 = "stories", Str1 = "sent_reply" });
                Manager.Instance.Plug.StartAction(ActionTypes.CommentStory, new ActionParamer { Str0 = message, Target = Story });
            }
        }

        private void Love_Click(object sender, EventArgs e)
        {
            HideWindow();
            // The heart is sent as a reply through the same handle and action as typed text, and
            // logged with emoji flags instead of a reply label.
            var message = char.Parse("❤").ToString();
            Manager.Instance.Plug.StartHandle(HandleTypes.SendStoryReply, new HandleParamer { Str0 = message, Model = Story, BoolValue0 = true });
            JObject jObject = new JObject();
            jObject.Add("sent_emoji", 1);
            jObject.Add("love_emoji", 1);
            Manager.Instance.Plug.Log(LogTypes.Operation, new ActionParamer { Str0 = "stories", obj0 = jObject});
            Manager.Instance.Plug.StartAction(ActionTypes.CommentStory, new ActionParamer { Str0 = message, Target = Story });
        }
    }
}
