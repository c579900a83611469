using System;
using Zaldato.ChannelNetwork;
using Zaldato.CommonHelper;
using Zaldato.CommonLog;
using Zaldato.DataCommon;
using Zaldato.DataCore.Internal;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Structs;
using Zaldato.DB;
using Zaldato.DB.Common;
using Newtonsoft.Json.Linq;

namespace Zaldato.DataCore.Message
{
    /// <summary>
    /// Singleton for the account: sign-in replies and pushes (SignupSuccess, ResetSuccess,
    /// SignupFail) and sign-off. A sign-in sets ZALDATO.Instance.User, opens that user's database
    /// and raises SignedOn.
    /// </summary>
    internal sealed class AccountMessageManager
    {
        private static readonly Lazy<AccountMessageManager> lazy = new Lazy<AccountMessageManager>(() => new AccountMessageManager());

        internal static AccountMessageManager Instance
        {
            get { return lazy.Value; }
        }

        private readonly object sync = new object();

        private AccountMessageManager()
        {
        }

        /// <summary>
        /// The push's edata is the account; a failed sign-up is raised as a failed SignedOn.
        /// </summary>
        internal void HandleMessage(JObject message)
        {
            var edata = message.Value<JObject>(Constants.MSG_ATTR_EDATA);
            Enum.TryParse(message.Value<String>(Constants.MSG_ATTR_TYPE), out DataType type);
            switch (type)
            {
                case DataType.SignupSuccess:
                case DataType.ResetSuccess:
                    SignedIn(edata);
                    break;
                case DataType.SignupFail:
                    LogHelper.Warn("sign-up failed: " + edata);
                    Market.Instance.OnReceivedData(ActionTypes.SignedOn, new TaskResult { ResultType = TaskResultTypes.Fail, JObjectData = edata, Info = message.Value<String>(Constants.MSG_ATTR_NAME) });
                    break;
            }
        }

        /// <summary>
        /// A login reply {status:"success", result: account} signs the account in.
        /// </summary>
        internal void HandleLoginResponse(JToken response)
        {
            var obj = response as JObject;
            if (obj != null && obj.Value<String>("status") == "success")
            {
                SignedIn(obj.Value<JObject>("result"));
            }
        }

        /// <summary>
        /// Ends the session on the server, closes the user's database and forgets the account;
        /// reconnect starts a new session for the next sign-in.
        /// </summary>
        internal void SignOff(string reason, bool reconnect)
        {
            LogHelper.Info("sign off: " + reason);
            Market.Instance.Monitor(LogTypes.LogSignOff, new ActionParamer { Str0 = reason });
            NetMarket.Instance.DisConnect(true);
            lock (sync)
            {
                CloseUser();
                ApplicationSettings.Instance.CookieUid = null;
                ApplicationSettings.Instance.Cookie = null;
            }
            Market.Instance.OnReceivedData(ActionTypes.SignOff, new TaskResult { ResultType = TaskResultTypes.Success, Info = reason });
            if (reconnect)
            {
                NetMarket.Instance.InitConnect();
            }
        }

        private void SignedIn(JObject account)
        {
            string uid = account?.Value<String>(Constants.MSG_ATTR_UID);
            if (string.IsNullOrEmpty(uid))
            {
                LogHelper.Warn("sign-in without uid: " + account);
                return;
            }
            User user;
            lock (sync)
            {
                user = ZALDATO.Instance.User;
                if (user.Uid != uid)
                {
                    // Another account's database and models go first.
                    if (!string.IsNullOrEmpty(user.Uid))
                    {
                        CloseUser();
                    }
                    user = new User();
                }
                user.Update(account);
                user.State = (int)UserState.Online;
                ZALDATO.Instance.User = user;
                ApplicationSettings.Instance.CookieUid = uid;
                ApplicationSettings.Instance.Cookie = account.Value<String>("cookie");
                if (!DBMarket.Instance.DbHasInit)
                {
                    TaskResult tr = DBMarket.Instance.Execute(DBActionTypes.InitDB, new ActionParamer());
                    if (tr.ResultType != TaskResultTypes.Success)
                    {
                        LogHelper.Error("InitDB failed: " + tr.Info);
                    }
                }
            }
            LogHelper.Info("signed on " + uid);
            Market.Instance.OnReceivedData(ActionTypes.SignedOn, new TaskResult { ResultType = TaskResultTypes.Success, Data = user });
        }

        private void CloseUser()
        {
            DBMarket.Instance.Execute(DBActionTypes.CloseDB, new ActionParamer());
            ContactHashPool.Clear();
            foreach (var chater in ChaterHashPool.GetAllChaterModels())
            {
                ChaterHashPool.Remove(chater.KeyID);
            }
            ZALDATO.Instance.User = null;
        }
    }
}
