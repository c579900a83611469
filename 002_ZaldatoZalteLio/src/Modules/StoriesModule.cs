/*
 * Describes one story share or view for statistics. Four enums, plus one marked obsolete, map the
 * source, story type, step and viewing page to attribute names. Source, ViewPage, StoryType and
 * ViewTimeMs are public; the rest are private fields with fixed defaults. StoriesWorker fills the
 * four public values when a viewed story is replaced.
 */
using Zaldato.ZalteLio.Attributes;
using System;

namespace Zaldato.ZalteLio.Modules
{
    /// <summary>
    /// Stories发送分享链接统计模块
    /// </summary>
    [ZensalioDataStatistic("01501002")]
    public class StoriesModule : BaseModule
    {
        public enum SourceEnum
        {
            [ZensalioDataStatistic(name: "recent_chat")]
            RecentChat = 0,
            [ZensalioDataStatistic(name: "chat")]
            Chat = 1,
            [ZensalioDataStatistic(name: "source_feeds")]
            SourceFeeds = 2
        }

        /// <summary>
        /// 类型，扫描情况
        /// </summary>
        [Obsolete]
        public enum ContentTypeEnum
        {
            [ZensalioDataStatistic(name: "group")]
            Group = 0,
            [ZensalioDataStatistic(name: "image")]
            Image = 1,
            [ZensalioDataStatistic(name: "link")]
            Link = 2,
            [ZensalioDataStatistic(name: "music")]
            Music = 3,
            [ZensalioDataStatistic(name: "photo")]
            Photo = 4,
            [ZensalioDataStatistic(name: "video")]
            Video = 5
        }
        /// <summary>
        /// StoriesWorker picks Photo, Video or Link from the story's flags and otherwise falls back
        /// to FeatureWorldCard, so it never sets Music.
        /// </summary>
        public enum StoryTypeEnum
        {
            [ZensalioDataStatistic(name: "photo")]
            Photo = 0,
            [ZensalioDataStatistic(name: "video")]
            Video = 1,
            [ZensalioDataStatistic(name: "link")]
            Link = 2,
            [ZensalioDataStatistic(name: "music")]
            Music = 3,
            [ZensalioDataStatistic(name: "feature_world_card")]
            FeatureWorldCard = 4
        }
        /// <summary>
        /// Unlike the OperationEnum types that share its other names, its 0 member is None rather
        /// than Show.
        /// </summary>
        public enum TimingEnum
        {
            [ZensalioDataStatistic(name: "none")]
            None = 0,
            [ZensalioDataStatistic(name: "choose")]
            Choose = 1,
            [ZensalioDataStatistic(name: "use")]
            Use = 2,
            [ZensalioDataStatistic(name: "cancel")]
            Cancel = 3
        }

        /// <summary>
        /// owner and fof are lower-case member names; StoriesWorker checks for owner, then fof,
        /// then Explore, and otherwise uses Friend.
        /// </summary>
        public enum ViewPageEnum
        {
            [ZensalioDataStatistic(name: "friend")]
            Friend = 0,
            [ZensalioDataStatistic(name: "owner")]
            owner = 1,
            [ZensalioDataStatistic(name: "group")]
            Group = 2,
            [ZensalioDataStatistic(name: "fof")]
            fof = 3,
            [ZensalioDataStatistic(name: "explore")]
            Explore = 4
        }

        #region Message fields
        private bool firstFlag = false;

        private bool secondFlag = false;

        /// <summary>
        /// 视频时长
        /// </summary>
        private string videoDuration = null;

        private string firstText = null;

        /// <summary>
        /// 分享内容大小
        /// </summary>
        private ulong contentSize = 0;

        /// <summary>
        /// Starts at RecentChat (0), while StoriesWorker's own starting source is Chat (1); the
        /// worker sets Source every time it builds this module.
        /// </summary>
        private SourceEnum source = SourceEnum.RecentChat;

        private ViewPageEnum viewPage = ViewPageEnum.Explore;

        private string secondText = null;

        private string thirdText = null;
        /// <summary>
        /// Starts at FeatureWorldCard (4), the same fallback StoriesWorker uses.
        /// </summary>
        private StoryTypeEnum storyType = StoryTypeEnum.FeatureWorldCard;
        #endregion

        /// <summary>
        /// Source, ViewPage and StoryType are plain pass-throughs to their fields, with no checks.
        /// </summary>
        [ZensalioDataStatistic(null, "source")]
        public SourceEnum Source
        {
            get { return source; }
            set { source = value; }
        }

        [ZensalioDataStatistic(null, "view_page")]
        public ViewPageEnum ViewPage
        {
            get { return viewPage; }
            set { viewPage = value; }
        }

        [ZensalioDataStatistic(null, "story_type")]
        public StoryTypeEnum StoryType
        {
            get { return storyType; }
            set { storyType = value; }
        }

        /// <summary>
        /// How long the story was viewed (StoriesWorker).
        /// </summary>
        [ZensalioDataStatistic(null, "view_time_ms")]
        public long ViewTimeMs { get; set; }
    }
}
