/*
 * Statistics module for user login that holds a BaseLoginSinglnActionsModel reference, null until
 * assigned.
 */
using Zaldato.ZalteLio.Attributes;
using Zaldato.ZalteLio.Models;

namespace Zaldato.ZalteLio.Modules
{
    /// <summary>
    /// 用户登录性能监控统计模块
    /// </summary>
    [ZensalioDataStatistic(eventName:"01003003")]
    public class LoginSignInModule : BaseModule
    {
        #region Message fields
        private BaseLoginSinglnActionsModel loginSinglnActions = null;
        #endregion
    }
}
