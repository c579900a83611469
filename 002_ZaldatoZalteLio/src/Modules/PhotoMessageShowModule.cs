/*
 * Holds the fields of one photo-message display. These are ids for the message, the trace and the
 * URL source, the photo type and page, the start and render-end times, the size, the target
 * dimensions and the display type. Action, encrypt, cache type and result start with fixed
 * strings, so a caller sets only the ones that differ.
 */
using Zaldato.ZalteLio.Attributes;
using System;

namespace Zaldato.ZalteLio.Modules
{
    [ZensalioDataStatistic(EventId = "05008005")]
    public class PhotoMessageShowModule : BaseModule
    {
        public const string SHOW_SUCCESS = "suc";
        public const string SHOW_DEFAULT = "nop";

        [ZensalioDataStatistic(Key = "msg_buid")]
        public string MsgBuid { get; set; }

        [ZensalioDataStatistic(Key = "trace_id")]
        public string TraceId { get; set; }

        [ZensalioDataStatistic(Key = "url_source_id")]
        public string UrlSourceId { get; set; }

        [ZensalioDataStatistic(Key = "photo_type")]
        public PhotoTypes PhotoType { get; set; }

        [ZensalioDataStatistic(Key = "page")]
        public PhotoPages Page { get; set; }

        [ZensalioDataStatistic(Key = "start_ts")]
        public string StartTs { get; set; }

        /// <summary>
        /// Both timestamps are strings, so the caller formats them, and no duration field is
        /// stored.
        /// </summary>
        [ZensalioDataStatistic(Key = "render_end_ts")]
        public string RenderEndTs { get; set; }

        [ZensalioDataStatistic(Key = "size")]
        public string Size { get; set; }

        /// <summary>
        /// Width and height are strings and are set independently of Size.
        /// </summary>
        [ZensalioDataStatistic(Key = "target_width")]
        public string TargetWidth { get; set; }

        [ZensalioDataStatistic(Key = "target_height")]
        public string TargetHeight { get; set; }

        [ZensalioDataStatistic(Key = "photo_disp_type")]
        public MediaDisplayTypes PhotoDispType { get; set; }

        /// <summary>
        /// Action here is a plain string defaulting to "101", whereas the call records hold action
        /// as an enum.
        /// </summary>
        [ZensalioDataStatistic(Key = "action")]
        public string Action { get; set; } = "101";

        [ZensalioDataStatistic(Key = "encrypt")]
        public string Encrypt { get; set; } = "0";

        [ZensalioDataStatistic(Key = "cachetype")]
        public string CacheType { get; set; } = "none";

        [ZensalioDataStatistic(Key = "result")]
        public string Result { get; set; } = SHOW_SUCCESS;

        [ZensalioDataStatistic(Key = "channel")]
        public string Channel { get; set; }
    }
}
