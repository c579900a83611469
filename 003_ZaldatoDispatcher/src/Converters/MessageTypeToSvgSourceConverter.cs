/*
 * Maps a message or call type string to the URI of an SVG icon in the shared assets assembly. The
 * value is turned into a string and tested against fixed names in order. The first match fills one
 * URI template with its icon name, and an unmatched name produces null. Some distinct names
 * deliberately share an icon.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Zaldato.Dispatcher.Converters
{
    public class MessageTypeToSvgSourceConverter : IValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Convert.ToString returns an empty string for null, which matches no name, so the
            // result is null.
            var v = System.Convert.ToString(value);
            // This is a pack URI template whose placeholder takes the icon file name without its
            // extension. Every branch fills it the same way.
            var templateSource = "pack://application:,,,/Zaldato.CommonAssets;component/Svgs/{0}.svg";

            // The comparisons are exact and case-sensitive, so a value such as Photo matches
            // nothing and falls through to null.
            if (v == "photo")
                return new Uri(string.Format(templateSource, "$Icon_file_photo_outlined"));
            if (v == "sticker")
                return new Uri(string.Format(templateSource, "$Icon_content_emoji_outlined"));
            if (v == "video")
                return new Uri(string.Format(templateSource, "$Icon_room_youtube_outlined"));
            if (v == "audio")
                return new Uri(string.Format(templateSource, "$Icon_av_mic_outlined"));
            if (v == "missedCall")
                return new Uri(string.Format(templateSource, "$Icon_av_callin_outlined"));
            if (v == "inACall")
                return new Uri(string.Format(templateSource, "$Icon_av_callout_outlined"));
            if (v == "groupCall_audio_out")
                return new Uri(string.Format(templateSource, "$Icon_av_audio_out_outlined"));
            // Missed incoming group calls reuse the plain incoming icon, so the icon alone does
            // not tell missed calls from answered ones.
            if (v == "groupCall_audio_in" || v == "groupCall_audio_in_miss")
                return new Uri(string.Format(templateSource, "$Icon_av_audio_in_outlined"));
            if (v == "groupCall_video_out")
                return new Uri(string.Format(templateSource, "$Icon_av_video_out_outlined"));
            if (v == "groupCall_video_in" || v == "groupCall_video_in_miss")
                return new Uri(string.Format(templateSource, "$Icon_av_video_in_outlined"));
            // Call log names map to the same icons as the group call names with the same suffix;
            // only the prefix differs.
            if (v == "callLog_audio_out")
                return new Uri(string.Format(templateSource, "$Icon_av_audio_out_outlined"));
            if (v == "callLog_video_out")
                return new Uri(string.Format(templateSource, "$Icon_av_video_out_outlined"));
            if (v == "callLog_audio_in" || v == "callLog_audio_in_miss")
                return new Uri(string.Format(templateSource, "$Icon_av_audio_in_outlined"));
            if (v == "callLog_video_in" || v == "callLog_video_in_miss")
                return new Uri(string.Format(templateSource, "$Icon_av_video_in_outlined"));

            // Returning null leaves the bound image source empty for any string not listed above.
            return null;
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
