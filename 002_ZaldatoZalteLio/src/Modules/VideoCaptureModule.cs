/*
 * Holds the state of one video capture attempt under the code "05006006": capture type and status,
 * frame count, resolution, subtypes, device details, error text and several flags. Only Action has
 * a default, "100". The other strings stay null, and the bools stay false, until a caller sets
 * them.
 */
using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Modules
{
    [ZensalioDataStatistic("05006006", null)]
    public class VideoCaptureModule : BaseModule
    {
        /// <summary>
        /// Each constant's value equals its own name, giving a fixed spelling for code that needs
        /// these two names as strings.
        /// </summary>
        public const string MediaFoundation = "MediaFoundation";
        public const string DirectShowLib = "DirectShowLib";

        [ZensalioDataStatistic(null, "action")]
        public string Action { get; set; } = "100";
        [ZensalioDataStatistic(null, "capture_type")]
        public string CaptureType { get; set; }
        [ZensalioDataStatistic(null, "capture_status")]
        public bool CaptureStatus { get; set; }
        [ZensalioDataStatistic(null, "capture_frame")]
        public int CaptureFrame { get; set; }
        /// <summary>
        /// Width and height are doubles, unlike the int frame count, so fractional values are
        /// stored unchanged.
        /// </summary>
        [ZensalioDataStatistic(null, "capture_resolution_width")]
        public double CaptureResolutionWidth { get; set; }
        [ZensalioDataStatistic(null, "capture_resolution_height")]
        public double CaptureResolutionHeight { get; set; }
        [ZensalioDataStatistic(null, "capture_subType")]
        public string CaptureSubType { get; set; }
        [ZensalioDataStatistic(null, "capture_subType_using")]
        public string CaptureSubTypeUsing { get; set; }
        [ZensalioDataStatistic(null, "has_started_talk")]
        public bool HasStartedTalk { get; set; }
        [ZensalioDataStatistic(null, "device_name")]
        public string DeviceName { get; set; }
        [ZensalioDataStatistic(null, "device_list")]
        public string DeviceList { get; set; }
        [ZensalioDataStatistic(null, "error_msg")]
        public string ErrorMsg { get; set; }
        [ZensalioDataStatistic(null, "is_reset")]
        public bool IsReset { get; set; }
        [ZensalioDataStatistic(null, "has_send_frame")]
        public bool HasSendFrame { get; set; }
        [ZensalioDataStatistic(null, "device_supported_encodings")]
        public string DeviceSupportedEncodings { get; set; }
        [ZensalioDataStatistic(null, "stride_info")]
        public string StrideInfo { get; set; }
    }
}
