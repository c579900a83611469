/*
 * Carries the statistics of an audio or video call under its class attribute's event name. Four
 * enums map the call's action, where the call was started, whether it is a normal or group call,
 * and an operation step to attribute names. The private fields hold one call's values, each with a
 * fixed starting default.
 */
using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Modules
{
    /// <summary>
    /// Audio Video Call Module Statistics
    /// </summary>
    [ZensalioDataStatistic(eventName: "01006000")]
    public class AudioVideoCallModule : BaseModule
    {
        /// <summary>
        /// No explicit numbers are given, so Calling is 0 through Timeout at 4 in declared order.
        /// </summary>
        public enum ActionEnum
        {
            [ZensalioDataStatistic(name: "calling")]
            Calling,
            [ZensalioDataStatistic(name: "joining")]
            Joining,
            [ZensalioDataStatistic(name: "cancel")]
            Cancel,
            [ZensalioDataStatistic(name: "decline")]
            Decline,
            [ZensalioDataStatistic(name: "timeout")]
            Timeout
        }

        public enum CallFromEnum
        {
            [ZensalioDataStatistic(name: "chat")]
            Chat = 0,
            [ZensalioDataStatistic(name: "contacts")]
            Contacts = 1,
            [ZensalioDataStatistic(name: "recent_chats")]
            RecentChats = 2,
            [ZensalioDataStatistic(name: "ringing")]
            Ringing = 3,
            [ZensalioDataStatistic(name: "right_click")]
            RightClick = 4
        }

        public enum CallTypeEnum
        {
            /// <summary>
            /// 普通通话
            /// </summary>
            [ZensalioDataStatistic(name: "normal_call")]
            NormalCall = 0,
            /// <summary>
            /// 群通话
            /// </summary>
            [ZensalioDataStatistic(name: "group_call")]
            GroupCall = 1
        }

        /// <summary>
        /// The same four names and numbers, 0 to 3, appear in
        /// UserLanguageSelectedModule.OperationEnum, but the two are separate types.
        /// </summary>
        public enum OperationEnum
        {
            [ZensalioDataStatistic(name: "show")]
            Show = 0,
            [ZensalioDataStatistic(name: "choose")]
            Choose = 1,
            [ZensalioDataStatistic(name: "use")]
            Use = 2,
            [ZensalioDataStatistic(name: "cancel")]
            Cancel = 3
        }

        #region Message fields
        private CallTypeEnum callType = CallTypeEnum.NormalCall;
        private string firstText = null;
        private CallFromEnum callFrom = CallFromEnum.Chat;
        private ActionEnum action = ActionEnum.Calling;
        /// <summary>
        /// These are unsigned, so both counts start at 0 and cannot hold negative values.
        /// </summary>
        private ulong firstNumber = 0;
        private ulong secondNumber = 0;
        private bool firstFlag = false;
        private bool secondFlag = false;
        /// <summary>
        /// Like firstText, these text fields start as null rather than empty.
        /// </summary>
        private string secondText = null;
        private string thirdText = null;
        #endregion
    }
}
