/*
 * Routes sign-in and connection actions to the network and account layers. Each StartTask case
 * calls a small handler that mostly forwards the ActionParamer to NetMarket.Work under the
 * matching network action and returns null. The login handlers first make sure a success callback
 * exists, and phone and cookie logins wrap it with SignIn so that the account handles the login
 * reply before the caller's callback runs. Connection handlers read BoolOrNull to decide between
 * the sleep or resume path and a plain disconnect or reconnect.
 */
using System.Collections.Generic;
using Zaldato.ChannelNetwork;
using Zaldato.CommonHelper;
using Zaldato.CommonLog;
using Zaldato.DataCommon;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Structs;
using Newtonsoft.Json.Linq;

namespace Zaldato.DataCore.Tasks
{
    internal sealed class LoginTask : BaseTask
    {
        public LoginTask()
        {
        }

        protected override List<ActionTypes> RegisterTaskType()
        {
            return new List<ActionTypes>
            {
                ActionTypes.GetStarted,
                ActionTypes.RequestAppCode,
                ActionTypes.CheckAppCode,
                ActionTypes.PhoneLogin,
                ActionTypes.CookieLogin,
                ActionTypes.Reconnect,
                ActionTypes.Disconnected,
                ActionTypes.GetMyProfile,
                ActionTypes.SignOff,
                ActionTypes.AcceptGDPR,
                ActionTypes.ReportAppServiceTime,
                ActionTypes.NotifyUserIsActive,
                ActionTypes.ExitAllForClose,
            };
        }

        protected internal override object StartTask(ActionTypes actionType, ActionParamer para)
        {
            switch (actionType)
            {
                case ActionTypes.GetStarted: return GetStarted(para);
                case ActionTypes.RequestAppCode: return RequestAppCode(para);
                case ActionTypes.CheckAppCode: return CheckAppCode(para);
                case ActionTypes.PhoneLogin: return PhoneLogin(para);
                case ActionTypes.CookieLogin: return CookieLogin(para);
                case ActionTypes.Reconnect: return Reconnect(para);
                case ActionTypes.Disconnected: return Disconnected(para);
                case ActionTypes.GetMyProfile: return GetMyProfile(para);
                case ActionTypes.SignOff: return SignOff(para);
                case ActionTypes.AcceptGDPR: return AcceptGDPR(para);
                case ActionTypes.ReportAppServiceTime: return ReportAppServiceTime(para);
                case ActionTypes.NotifyUserIsActive: return NotifyUserIsActive(para);
                // Closing: the session is ended on the server; Market.Exit then closes the store.
                case ActionTypes.ExitAllForClose: return Disconnected(new ActionParamer());

                default: return UndoInfo;
            }
        }

        object NotifyUserIsActive(ActionParamer para)
        {
            NetMarket.Instance.Work(NetActionTypes.NotifyUserIsActive, para);
            return null;
        }

        object ReportAppServiceTime(ActionParamer para)
        {
            NetMarket.Instance.Work(NetActionTypes.ReportAppServiceTime, para);
            return null;
        }

        object AcceptGDPR(ActionParamer para)
        {
            // Replaces any callback the caller supplied. The GDPR flag in UserSettings is set only
            // after the server accepts, and a failed request leaves it unchanged.
            para.SuccessCallback = response =>
            {
                LogHelper.Info("accept_gdpr: " + response, "AcceptGDPR");
                UserSettings.Instance.HasAcceptedGdpr = true;
            };
            NetMarket.Instance.Work(NetActionTypes.AcceptGDPR, para);
            return null;
        }

        object Disconnected(ActionParamer para)
        {
            // When BoolOrNull is true, sleep handling runs before the disconnect. When it is false
            // or null, the code only disconnects, passing BoolValue0 through.
            if (para.BoolOrNull.HasValue)
            {
                if (para.BoolOrNull.Value)
                {
                    NetMarket.Instance.HandleWillSleep();
                }
            }

            NetMarket.Instance.DisConnect(para.BoolValue0);
            return null;
        }

        object SignOff(ActionParamer para)
        {
            // Sign-off is handled by the account manager with Str0 and BoolValue0 instead of a
            // network action here.
            Message.AccountMessageManager.Instance.SignOff(para.Str0, para.BoolValue0);
            return null;
        }


        object GetMyProfile(ActionParamer para)
        {
            NetMarket.Instance.Work(NetActionTypes.GetMyProfile,para);
            return null;
        }

        object Reconnect(ActionParamer para)
        {
            // When BoolOrNull is true, only HandleSystemResume runs and the explicit reconnect
            // below is skipped.
            if(para.BoolOrNull.HasValue)
            {
                if(para.BoolOrNull.Value)
                {
                    NetMarket.Instance.HandleSystemResume();
                    return null;
                }
            }
            // The second argument is "" when BoolValue0 is true and "unknown" when it is false.
            // BoolValue1 and BoolValue2 are passed through unchanged.
            NetMarket.Instance.Reconnect(para.BoolValue0, para.BoolValue0 ? "" : "unknown",
                para.BoolValue1,para.BoolValue2);
            return null;
        }

        object CookieLogin(ActionParamer para)
        {
            // An empty callback is put in place when none was given, so the SignIn wrapper can
            // always call it.
            if (para.SuccessCallback == null)
            {
                para.SuccessCallback = (response) => { };
            }

            para.SuccessCallback = SignIn(para.SuccessCallback);

            // The active state is read on the UI thread, and the request is sent from inside that
            // same call, so BoolValue0 is set before Work runs.
            Utils.InvokeOnUI(() =>
            {
                para.BoolValue0 = Utils.GetIsActive();
                NetMarket.Instance.Work(NetActionTypes.CookieLogin, para);
            });

            return null;
        }


        object PhoneLogin(ActionParamer para)
        {
            if (para.SuccessCallback == null)
            {
                para.SuccessCallback = (response) => { };
            }

            // The same wrapping as cookie login, but the request is sent directly on the calling
            // thread.
            para.SuccessCallback = SignIn(para.SuccessCallback);
            NetMarket.Instance.Work(NetActionTypes.PhoneLogin, para);
            return null;
        }

        /// <summary>
        /// A successful login reply signs the account in before the caller's callback runs.
        /// </summary>
        static System.Action<JToken> SignIn(System.Action<JToken> callback)
        {
            return response =>
            {
                Message.AccountMessageManager.Instance.HandleLoginResponse(response);
                callback(response);
            };
        }


        /// <summary>
        /// The app code steps only get an empty default callback. They are not wrapped with SignIn,
        /// so their replies do not sign the account in.
        /// </summary>
        object CheckAppCode(ActionParamer para)
        {
            if (para.SuccessCallback == null)
            {
                para.SuccessCallback = (response) => { };
            }

            NetMarket.Instance.Work(NetActionTypes.CheckAppCode, para);
            return null;
        }

        object RequestAppCode(ActionParamer para)
        {
            if (para.SuccessCallback == null)
            {
                para.SuccessCallback = (response) => { };
            }

            NetMarket.Instance.Work(NetActionTypes.RequestAppCode, para);
            return null;
        }

        /// <summary>
        /// Same pattern as RequestAppCode: a default empty callback, then the parameter goes to the
        /// network unchanged.
        /// </summary>
        object GetStarted(ActionParamer para)
        {
            if (para.SuccessCallback == null)
            {
                para.SuccessCallback = (response) => { };
            }

            NetMarket.Instance.Work(NetActionTypes.GetStarted, para);
            return null;
        }
    }
}
