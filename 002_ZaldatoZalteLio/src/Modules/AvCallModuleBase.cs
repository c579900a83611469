/*
 * Shared base for the call event records, holding the enums whose members carry string values and
 * the fields common to making and answering a call. It has no EventId of its own: MakeAvCallModule
 * and AnswerCallModule attach one and add their own fields. AudioVideoCallLogCardModule borrows
 * only its enums. ChatType is nullable, so it can stay unset.
 */
using Zaldato.ZalteLio.Attributes;
using System;
using System.Linq;

namespace Zaldato.ZalteLio.Modules
{
    public class AvCallModuleBase : BaseModule
    {
        #region enum
        public enum TypeEnum
        {
            [ZensalioDataStatistic(Value = "normal_call")]
            NormalCall,
            [ZensalioDataStatistic(Value = "group_call")]
            GroupCall
        }
        public enum CallFromEnum
        {
            [ZensalioDataStatistic(Value = "chat")]
            Chat,
            [ZensalioDataStatistic(Value = "contacts")]
            Contacts,
            [ZensalioDataStatistic(Value = "message")]
            Message,
            [ZensalioDataStatistic(Value = "recent_chats")]
            RecentChats,
            [ZensalioDataStatistic(Value = "ringing")]
            Ringing,
            [ZensalioDataStatistic(Value = "right_click")]
            RightClick
        }
        public enum ActionEnum
        {
            [ZensalioDataStatistic(Value = "calling")]
            Calling,
            [ZensalioDataStatistic(Value = "joining")]
            Joining,
            [ZensalioDataStatistic(Value = "cancel")]
            Cancel,
            [ZensalioDataStatistic(Value = "decline")]
            Decline,
            [ZensalioDataStatistic(Value = "timeout")]
            Timeout,
            [ZensalioDataStatistic(Value = "receiving")]
            Receiving,
            [ZensalioDataStatistic(Value = "accept")]
            Accept,
            [ZensalioDataStatistic(Value = "call_cancel")]
            CallCancel,
            [ZensalioDataStatistic(Value = "busy")]
            Busy,
            [ZensalioDataStatistic(Value = "accepted_anywhere")]
            AcceptedAnywhere,
            /// <summary>
            /// Unlike every other member of this enum, CardClick and CardShow carry numeric strings
            /// rather than words.
            /// </summary>
            [ZensalioDataStatistic(Value = "101")]
            CardClick,
            [ZensalioDataStatistic(Value = "102")]
            CardShow
        }
        public enum ChatTypeEnum
        {
            [ZensalioDataStatistic(Value = "audio_chat")]
            Audio,
            [ZensalioDataStatistic(Value = "video_chat")]
            Video
        }
        #endregion enum

        /// <summary>
        /// Left unassigned, each non-nullable enum field holds its zero member: Type is NormalCall,
        /// CallFrom is Chat and Action is Calling.
        /// </summary>
        [ZensalioDataStatistic(Key = "type")]
        public TypeEnum Type { get; set; }
        [ZensalioDataStatistic(Key = "conv_id")]
        public string ConversationId { get; set; }
        [ZensalioDataStatistic(Key = "from")]
        public CallFromEnum CallFrom { get; set; }
        [ZensalioDataStatistic(Key = "action")]
        public ActionEnum Action { get; set; }
        /// <summary>
        /// IsVideo and ChatType are set independently, so a caller that fills one must fill the
        /// other itself.
        /// </summary>
        [ZensalioDataStatistic(Key = "is_video")]
        public bool IsVideo { get; set; }
        [ZensalioDataStatistic(Key = "callid")]
        public string CallId { get; set; }
        [ZensalioDataStatistic(Key = "is_initator")]
        public bool IsInitator { get; set; }
        [ZensalioDataStatistic(Key = "buid")]
        public string Buid { get; set; }
        [ZensalioDataStatistic(Key = "chat_type")]
        public ChatTypeEnum? ChatType { get; set; }
    }
}
