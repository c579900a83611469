/*
 * Width-to-height ratios for landscape (16:9) and portrait (9:16) video.
 */
namespace Zaldato.Message.AV.Views
{
    internal static class VideoCallWindow2Constants
    {
        internal const double LandscapeRateWH = 16.0 / 9.0;
        internal const double PortraitRateWH = 9.0 / 16.0;
    }
}
