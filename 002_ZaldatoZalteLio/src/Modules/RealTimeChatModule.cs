/*
 * Records whether a real-time chat tip was shown or clicked; the action starts at ShowingTip.
 */
using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Modules
{
    [ZensalioDataStatistic("01800002")]
    public class RealTimeChatModule : BaseModule
    {
        public enum ActionEnum
        {
            /// <summary>
            /// These are reported as "101" and "102", not as the numbers 0 and 1.
            /// </summary>
            [ZensalioDataStatistic(name: "101")]
            ShowingTip = 0,
            [ZensalioDataStatistic(name: "102")]
            ClickTip = 1
        }

        #region Message fields
        private ActionEnum action = ActionEnum.ShowingTip;
        #endregion
    }
}
