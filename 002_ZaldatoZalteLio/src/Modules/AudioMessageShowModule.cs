/*
 * Holds the fields of one display or playback of a voice message. Most fields are strings tagged
 * with keys, and two enums hold the play type and the scene. Several fields start with literal
 * values: encrypt "0", cachetype "none", result SHOW_SUCCESS and is_start_by_seek "1". An instance
 * keeps these values unless a caller assigns others.
 */
using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Modules
{
    [ZensalioDataStatistic(EventId = "0599999998")]
    public class AudioMessageShowModule : BaseModule
    {
        /// <summary>
        /// Result starts as SHOW_SUCCESS, and SHOW_DEFAULT is the other constant a caller may
        /// assign to it.
        /// </summary>
        public const string SHOW_SUCCESS = "suc";
        public const string SHOW_DEFAULT = "nop";

        [ZensalioDataStatistic(Key = "trace_id")]
        public string TraceId { get; set; }

        [ZensalioDataStatistic(Key = "duration")]
        public string Duration { get; set; }

        [ZensalioDataStatistic(Key = "size")]
        public string Size { get; set; }

        [ZensalioDataStatistic(Key = "msg_buid")]
        public string MsgBuid { get; set; }

        /// <summary>
        /// The start, play and leave timestamps are all strings, so callers format them before
        /// assigning.
        /// </summary>
        [ZensalioDataStatistic(Key = "start_ts")]
        public string StartTs { get; set; }

        [ZensalioDataStatistic(Key = "play_ts")]
        public string PlayTs { get; set; }

        [ZensalioDataStatistic(Key = "leave_ts")]
        public string LeaveTs { get; set; }

        [ZensalioDataStatistic(Key = "audio_play_type")]
        public AudioPlayTypes AudioPlayType { get; set; }

        [ZensalioDataStatistic(Key = "encrypt")]
        public string Encrypt { get; set; } = "0";

        [ZensalioDataStatistic(Key = "cachetype")]
        public string CacheType { get; set; } = "none";

        [ZensalioDataStatistic(Key = "result")]
        public string Result { get; set; } = SHOW_SUCCESS;

        [ZensalioDataStatistic(Key = "is_start_by_seek")]
        public string IsStartBySeek { get; set; } = "1";

        [ZensalioDataStatistic(Key = "play_scene")]
        public MediaPlayScene PlayScene { get; set; }
    }
}
