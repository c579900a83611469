using System.Collections.Generic;

namespace Zaldato.CommonHelper
{
    /// <summary>
    /// Switches and limits from the remote A/B settings, filled by ABSettingConfigHelper (003).
    /// Until then each holds the value that helper gives a missing setting.
    /// </summary>
    public static class ABSettingData
    {
        public static bool ZaldatoReportAudioInfoEnable { get; set; }
        public static bool ZaldatoAVWindowV2Enable { get; set; }
        public static bool ZaldatoWinAVDeviceManagementEnable { get; set; }
        public static bool ZaldatoWinAVDevicePrecheckEnable { get; set; } = true;
        public static bool ZaldatoWindowUploadPhotoUseNerv { get; set; }
        public static bool ZaldatoWindowUploadVideoUseNerv { get; set; }
        public static bool ZaldatoWindowUploadAudioUseNerv { get; set; }
        public static bool ZaldatoWindowDownloadUseNerv { get; set; }
        public static bool ZaldatoWindowIsBanCountry { get; set; }

        /// <summary>
        /// In KB: photos up to this size go through Nerv.
        /// </summary>
        public static long PhotoUseNervSizeThreshold { get; set; } = 115;
        public static int ZaldatoWindowSettingsChannelPolicy { get; set; }
        public static int ZaldatoWindowSettingCallsConfigGroup { get; set; }
        public static int ZaldatoWindowMakeVideoThumbMode { get; set; }
        public static int ZaldatoWindowShowUpdateWindowInterval { get; set; }
        public static int ZaldatoWindowCheckVersionInterval { get; set; }
        public static int ZaldatoReplaceImConfig { get; set; }
        public static bool ZaldatoLocalInstantUploadEnable { get; set; }
        public static int ZaldatoLocalInstantUploadInterval { get; set; }
        public static bool ZaldatoServerInstantUploadEnable { get; set; }
        public static bool ZaldatoFileHelperNervLinkEnable { get; set; }
        public static int ZaldatoServerInstantUploadSizeThreshold { get; set; }
        public static bool ZaldatoFileMessageNervLinkEnable { get; set; }
        public static bool ZaldatoWinNewJsonParseEnable { get; set; }
        public static bool ZaldatoWinShortVideoProtocolEnable { get; set; }
        public static CheckMsgIsContinuousConfig MessageGapContinuousConfig { get; set; } = CheckMsgIsContinuousConfig.Default;
        public static Dictionary<string, List<int>> ZaldatoWindowPhoneNumberLengthConfig { get; set; } = new Dictionary<string, List<int>>();
        public static int MessageGapContinuousForegroundInterval { get; set; }
    }
}
