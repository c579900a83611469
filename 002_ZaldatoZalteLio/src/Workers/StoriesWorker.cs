/*
 * Tracks which story is on screen and for how long, and reports the previous story each time it
 * changes. SetNewStory swaps the story and view source under lockStory, times each story with a
 * Stopwatch, and sends the finished StoriesModule through BaseWorker.Report.
 */
using Zaldato.DataModel.Models;
using System;
using System.Diagnostics;
using Zaldato.ZalteLio.Modules;
using static Zaldato.ZalteLio.Modules.AppStartModule;

namespace Zaldato.ZalteLio.Workers
{
    public class StoriesWorker : BaseWorker<StoriesWorker>
    {
        private object lockStory = new object();
        #region Static
        private static TimeSpan tsDeactivatedDelay = TimeSpan.FromSeconds(1);
        #endregion
        private Stopwatch watch = new Stopwatch();
        private Story story = null;
        private Modules.StoriesModule.SourceEnum viewSource = Modules.StoriesModule.SourceEnum.Chat;

        /// <summary>
        /// The player shows a new story (null when it closes): the story shown until now is
        /// reported with the time it was viewed.
        /// </summary>
        public void SetNewStory(Story story, Modules.StoriesModule.SourceEnum viewSource)
        {
            StoriesModule module = null;
            lock (lockStory)
            {
                // Nothing is reported for the first story or after a null, because no story was
                // being timed.
                if (this.story != null)
                {
                    // The flags are checked in order, so a story marked both photo and video
                    // reports Photo. For example, a story shown for 4200 ms reports a ViewTimeMs
                    // of 4200.
                    module = new StoriesModule
                    {
                        Source = this.viewSource,
                        StoryType = this.story.IsPhoto ? StoriesModule.StoryTypeEnum.Photo
                            : this.story.IsVideo ? StoriesModule.StoryTypeEnum.Video
                            : this.story.IsLink ? StoriesModule.StoryTypeEnum.Link
                            : StoriesModule.StoryTypeEnum.FeatureWorldCard,
                        ViewPage = this.story.IsMine ? StoriesModule.ViewPageEnum.owner
                            : this.story.IsFriendOfFriends ? StoriesModule.ViewPageEnum.fof
                            : this.story.IsPublic ? StoriesModule.ViewPageEnum.Explore
                            : StoriesModule.ViewPageEnum.Friend,
                        ViewTimeMs = watch.ElapsedMilliseconds
                    };
                }
                this.story = story;
                this.viewSource = viewSource;
                // Reset on null leaves the watch stopped at 0; Restart times the new story from 0.
                if (story == null) watch.Reset();
                else watch.Restart();
            }
            // The report is sent after the lock is released, so the manager call does not run
            // while lockStory is held.
            if (module != null) Report(module);
        }
    }
}
