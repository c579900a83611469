/*
 * Turns a one-to-one call record held in imdata into display data for a call log card. Init reads
 * who placed the call, audio or video, the end reason, duration, conversation id and a permission
 * reason, then derives TitleText and ContentText from those fields. The read-only properties
 * expose the parsed values, and GetLastMessageShowIconType and GetLogCardType map the same fields
 * to icon and card type keys. Init must run before any property or method is read, since every
 * value stays at its default until then.
 */
using Newtonsoft.Json.Linq;
using System;
using Zaldato.CommonHelper;
using Zaldato.DataModel.Attributes;
using Zaldato.DataModel.Enums;
using Zaldato.Language.Properties;

namespace Zaldato.DataModel.Models.Messages
{
    [DBIgnore, DBTypeName("MessageModel")]
    public class CallLogMessage : MessageModel
    {
        #region ã¼ãì§æ®µ

        private bool isSender; //æ¯å¦æç§è¯·å¯¹æ¹
        private bool isAudio; //æ¯å¦æ¯audioæ¶æ¯
        private CallLogEndType endType; //ç»æç±»å
        private string convId;
        /// <summary>
        /// Read as whole seconds: UpdateContentText splits it with /60 and %60.
        /// </summary>
        private long duration;
        private string titleText;
        private string contentText;
        /// <summary>
        /// After Init this holds either "privacy_limit" or an empty string, never any other reason.
        /// </summary>
        private string permissionReasonStr;
        #endregion

        #region çå½å¨æ
        public CallLogMessage(MessageOrigin origin) : base(origin)
        {
            MessageContentType = MessageContentType.CallLog;
        }

        #endregion

        #region å¬å¼å±æ§
        /// <summary>
        /// The copy text is the same fixed phrase whatever the call outcome.
        /// </summary>
        public override string ForCopyMessage
        {
            get { return "call end"; }
        }

        /// <summary>
        /// The properties have getters only, so their values change only inside Init.
        /// </summary>
        public bool IsSender
        {
            get { return isSender; }
        }

        public bool IsAudio
        {
            get { return isAudio; }
        }

        public CallLogEndType EndType
        {
            get { return endType; }
        }

        public string ConvId
        {
            get { return convId; }
        }

        public long Duration
        {
            get { return duration; }
        }

        public string TitleText
        {
            get { return titleText; }
        }

        public string ContentText
        {
            get { return contentText; }
        }

        public string PermissionReasonStr
        {
            get { return permissionReasonStr; }
        }

        #endregion

        #region æ¹æ³

        /// <summary>
        /// Both Update methods depend on isSender, isAudio, endType, duration and
        /// permissionReasonStr, so they are called last, after every field has been read.
        /// </summary>
        protected override void Init() {
            isSender = imdata.Value<bool>("is_sender");
            var chatType = imdata.Value<string>("chat_type") ?? "";
            if (chatType == "audio_chat") {
                isAudio = true;
            } else if (chatType == "video_chat") {
                isAudio = false;
            } else {
                // Any chat_type other than the two known values stops parsing with an exception,
                // including a missing one, which is read as empty.
                throw new Exception("message invalid,chat_type is " + chatType);
            }
            //è§£æç»æç±»å. ç»æç±»åæå é å¤±æ / ç¨æ·æ­å¾ä¿¡æ¯
            var successParse = Enum.TryParse(imdata.Value<string>("call_end_reason")??"",out CallLogEndType outputEndType);
            // An empty, missing or unknown end reason falls back to none, which a sender's title
            // and card type then treat as the cancel case.
            if (successParse) {
                endType = outputEndType;
            }
            else {
                endType = CallLogEndType.none;
            }
            duration = imdata.Value<long>("call_duration");
            convId = imdata.Value<string>("conv_id");
            var permissionReasonStr = imdata.Value<string>("permission_disallowed_reason") ?? "";
            // Only the exact value privacy_limit is kept; the local variable shadows the field,
            // hence the this. qualifier.
            if (!string.IsNullOrEmpty(permissionReasonStr) && permissionReasonStr == "privacy_limit") {
                this.permissionReasonStr = permissionReasonStr;
            }
            else {
                this.permissionReasonStr = string.Empty;
            }

            UpdateTitleText();
            UpdateContentText();
        }

        /// <summary>
        /// Success is checked first, so an answered call gets the plain audio or video title for
        /// both sides. A receiver's other outcomes are blocked when a permission reason is set and
        /// missed otherwise. A sender's outcomes group into busy, rejected or blocked, call limit
        /// or no answer, and anything else, none included, into canceled.
        /// </summary>
        private void UpdateTitleText() {
            bool isPermissionLimit = !string.IsNullOrEmpty(permissionReasonStr);
            if (endType == CallLogEndType.success) {
                titleText = isAudio? Resources.AudioCall : Resources.VideoCall;
            }else if (isSender == false) {
                if (isPermissionLimit) {
                    titleText = isAudio ? Resources.CallLogBlockedAudioCall : Resources.CallLogBlockedVideoCall;
                } else {
                    titleText = isAudio ? Resources.MissedAudioCall : Resources.MissedVideoCall;
                }
            }else if (endType == CallLogEndType.buddy_busy) {
                titleText = Resources.CallLogBusy;
            }else if (endType == CallLogEndType.buddy_rejected || endType == CallLogEndType.initiator_blocked_by_buddy) {
                titleText = Resources.CallLogRejected;
            }else if (endType == CallLogEndType.initiator_calls_reach_limit || endType == CallLogEndType.buddy_no_answered) {
                titleText = Resources.CallLogUnanswered;
            }
            else {
                titleText = Resources.CallLogCanceled;
            }
        }

        private void UpdateContentText() {
            if (endType == CallLogEndType.success) {
                // Example: 125 seconds gives minutes 2 and seconds 5 and the minute-second text;
                // 120 gives the minute-only text with 2; 45 gives seconds only. 60000 or more
                // reaches 1000 minutes and shows "999+".
                var minutes = Duration/60;
                var seconds = Duration%60;
                if (minutes >= 1000) {
                    contentText = string.Format(Resources.CallLogTimeMin, "999+");
                }else if (minutes > 0 && seconds >0) {
                    contentText = string.Format(Resources.CallLogTimeMinSec, minutes, seconds);
                }else if (minutes > 0) {
                    contentText = string.Format(Resources.CallLogTimeMin, minutes);
                }else if (seconds >0) {
                    contentText = string.Format(Resources.CallLogTimeSec, seconds);
                }else {
                    // Zero lands here, and so does a negative duration, because C# integer
                    // division and remainder then yield no positive part.
                    contentText = string.Format(Resources.CallLogTimeMin, "0");
                }
            }else {
                // Outcomes other than success show a redial prompt: call again for the side that
                // placed the call, call back for the side that received it.
                contentText = IsSender ? Resources.CallLogCallAgain : Resources.CallLogCallBack;
            }
        }

        /// <summary>
        /// Outgoing calls use the out icon whatever the result. Incoming calls use the in icon only
        /// when answered and the missed icon otherwise.
        /// </summary>
        public string GetLastMessageShowIconType()
        {
            if (IsSender) {
                return IsAudio ? "callLog_audio_out" : "callLog_video_out";
            }
            if (EndType == CallLogEndType.success) {
                return IsAudio ? "callLog_audio_in" : "callLog_video_in";
            }
            return IsAudio ? "callLog_audio_in_miss" : "callLog_video_in_miss";
        }

        /// <returns>answered-æ¥éµ, busy-å¿é, rejected-æç», no_answered-æªæ¥éµ, cancel-åæ¶, missed_call-é¡¶é¨æªæ¥éµ, slient-ç¦æ­¢ã¿é¡¶é¨æ¼</returns>
        public string GetLogCardType()
        {
            // For the receiver the card type depends only on the permission reason. For the sender
            // it follows the same grouping of end types as UpdateTitleText.
            string cardType = String.Empty;
            if (!isSender) {
                cardType = PermissionReasonStr == "privacy_limit" ? "slient" : "missed_call";
                
            } else {
                cardType = endType switch {
                    CallLogEndType.success => "answered",
                    CallLogEndType.buddy_busy => "busy",
                    CallLogEndType.buddy_rejected => "rejected",
                    CallLogEndType.initiator_blocked_by_buddy => "rejected",
                    CallLogEndType.initiator_calls_reach_limit => "no_answered",
                    CallLogEndType.buddy_no_answered => "no_answered",
                    _ => "cancel"
                };
            }
            return cardType;
        }

        #endregion
    }
}
