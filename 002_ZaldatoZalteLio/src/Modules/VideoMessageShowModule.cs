/*
 * Holds the fields of one video-message display and playback. It also defines
 * MediaMessageShowModuleInput, a plain holder with no attributes for ids, a click start time and a
 * click flag. The record keeps its numeric values, such as duration, bitrate, dimensions and
 * times, as strings. TimeStartPlay starts at "-1", IsPlayPause and Encrypt at "0", and Result at
 * SHOW_SUCCESS.
 */
using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Modules
{
    [ZensalioDataStatistic(EventId = "01102002")]
    public class VideoMessageShowModule : BaseModule
    {
        public const string SHOW_SUCCESS = "suc";
        public const string SHOW_DEFAULT = "nop";

        [ZensalioDataStatistic(Key = "trace_id")]
        public string TraceId { get; set; }

        [ZensalioDataStatistic(Key = "post_id")]
        public string PostId { get; set; }

        [ZensalioDataStatistic(Key = "duration")]
        public string Duration { get; set; }

        [ZensalioDataStatistic(Key = "encrypt")]
        public string Encrypt { get; set; } = "0";

        [ZensalioDataStatistic(Key = "size")]
        public string Size { get; set; }

        [ZensalioDataStatistic(Key = "msg_buid")]
        public string MsgBuid { get; set; }

        [ZensalioDataStatistic(Key = "bitrate")]
        public string Bitrate { get; set; }

        [ZensalioDataStatistic(Key = "video_width")]
        public string VideoWidth { get; set; }

        [ZensalioDataStatistic(Key = "video_height")]
        public string VideoHeight { get; set; }

        /// <summary>
        /// Until assigned, TimeStartPlay reads "-1" rather than null or "0".
        /// </summary>
        [ZensalioDataStatistic(Key = "timestartplay")]
        public string TimeStartPlay { get; set; } = "-1";

        [ZensalioDataStatistic(Key = "timewatch")]
        public string TimeWatch { get; set; }

        [ZensalioDataStatistic(Key = "timetotal")]
        public string TimeTotal { get; set; }

        [ZensalioDataStatistic(Key = "is_play_pause")]
        public string IsPlayPause { get; set; } = "0"; // 默认 0，没有暂停

        [ZensalioDataStatistic(Key = "result")]
        public string Result { get; set; } = SHOW_SUCCESS;

        [ZensalioDataStatistic(Key = "play_scene")]
        public MediaPlayScene PlayScene { get; set; }

        [ZensalioDataStatistic(Key = "video_disp_type")]
        public MediaDisplayTypes VideoDispType { get; set; }
    }

    /// <summary>
    /// Carries no ZensalioDataStatistic attributes, unlike the records above. IsClick starts true
    /// and ClickStartTs is 0 until set.
    /// </summary>
    public class MediaMessageShowModuleInput
    {
        /// <summary>
        /// 视频：大ID
        /// </summary>
        public string VideoId { get; set; }

        public string Buid { get; set; }

        public string TraceId { get; set; }

        /// <summary>
        /// ClickStartTs is a ulong, while the show records keep their timestamps as strings, so a
        /// value taken from here must be converted before it is assigned to them.
        /// </summary>
        public ulong ClickStartTs { get; set; }

        public string PhotoSourceId { get; set; }

        public bool IsClick { get; set; } = true; // 是否点击
    }
}
