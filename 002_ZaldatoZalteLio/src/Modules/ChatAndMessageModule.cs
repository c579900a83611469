/*
 * Describes a chat being opened or a message being sent, with Opt_Type saying which, together with
 * the send type, open details, flags and a count. Its enums pair each member with a string value.
 * FromType and ImType each have a single member, so those fields hold that member even when left
 * unassigned. Is_Buddy_Online is nullable and may stay unset.
 */
using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Modules
{
    [ZensalioDataStatistic(EventId = "01008000")]
    public class ChatAndMessageModule : BaseModule
    {
        #region enum 
        public enum OptType
        {
            [ZensalioDataStatistic(Value = "open")]
            Open,
            [ZensalioDataStatistic(Value = "send")]
            Send
        }

        public enum SendType
        {
            [ZensalioDataStatistic(Value = "txt")]
            Txt,
            [ZensalioDataStatistic(Value = "photo")]
            Photo,
            [ZensalioDataStatistic(Value = "video")]
            Video,
            [ZensalioDataStatistic(Value = "audio")]
            Audio,
            [ZensalioDataStatistic(Value = "file")]
            File,
            [ZensalioDataStatistic(Value = "emoji")]
            Emoji
        }

        public enum FromType
        {
            [ZensalioDataStatistic(Value = "emoji")]
            Emoji,
        }

        public enum ImType
        {
            [ZensalioDataStatistic(Value = "photo_uploaded_2")]
            Photo_uploaded_2,
        }

        public enum OpenType
        {
            [ZensalioDataStatistic(Value = "chat")]
            Chat,
            [ZensalioDataStatistic(Value = "group")]
            Group,
        }
        #endregion
        /// <summary>
        /// Like every enum field here, Opt_Type defaults to its first member, so an untouched
        /// instance holds Open, Txt and Chat.
        /// </summary>
        [ZensalioDataStatistic(Key = "opt")]
        public OptType Opt_Type { get; set; }

        [ZensalioDataStatistic(Key = "send_type")]
        public SendType Send_Type { get; set; }

        [ZensalioDataStatistic(Key = "from")]
        public FromType From_Type { get; set; }

        [ZensalioDataStatistic(Key = "im_type")]
        public ImType Im_Type { get; set; }

        [ZensalioDataStatistic(Key = "buid")]
        public string Buid { get; set; }

        /// <summary>
        /// Open_From is a plain string, not an OpenType, although its default "chat" matches the
        /// value on OpenType.Chat.
        /// </summary>
        [ZensalioDataStatistic(Key = "open_from")]
        public string Open_From { get; set; } = "chat";

        [ZensalioDataStatistic(Key = "open_type")]
        public OpenType Open_Type { get; set; }

        [ZensalioDataStatistic(Key = "is_group")]
        public bool Is_Group { get; set; }

        [ZensalioDataStatistic(Key = "is_top")]
        public bool Is_Top { get; set; }

        [ZensalioDataStatistic(Key = "is_buddy_online")]
        public bool? Is_Buddy_Online { get; set; }

        /// <summary>
        /// Top_Num is an int defaulting to 0, and nothing here ties it to Is_Top.
        /// </summary>
        [ZensalioDataStatistic(Key = "top_num")]
        public int Top_Num { get; set; }
    }
}
