using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Zaldato.DataCommon;
using Zaldato.DataCore;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Structs;
using Zaldato.Dispatcher.Base;
using Zaldato.Language.Properties;

namespace Zaldato
{
    /// <summary>
    /// Signs the account in at start: by the cookie the last sign-in saved, else by phone number
    /// and app code, which the prompt asks for (a null answer means the user gave up).
    /// </summary>
    public class SignIn
    {
        private readonly Func<string, string> ask;

        public SignIn(Func<string, string> ask)
        {
            this.ask = ask;
        }

        /// <summary>
        /// Blocks until the account is signed in (true) or the user gives up (false); call it off
        /// the UI thread.
        /// </summary>
        public bool Run()
        {
            var settings = ApplicationSettings.Instance;
            if (!string.IsNullOrEmpty(settings.Cookie)
                && Succeeded(ActionTypes.CookieLogin, new ActionParamer { Str0 = settings.CookieUid, Str1 = settings.Cookie }))
            {
                return SignedIn();
            }

            // Asked again until the server sends a code to the number.
            string countryCode, number;
            do
            {
                var answer = ask(Resources.SignIn_PhoneNumber);
                if (answer == null)
                    return false;
                ParsePhone(answer, out countryCode, out number);
            }
            while (number == null
                || !Succeeded(ActionTypes.RequestAppCode, new ActionParamer { Str0 = number, Str1 = countryCode }));

            while (true)
            {
                var code = ask(Resources.SignIn_AppCode)?.Trim();
                if (code == null)
                    return false;
                if (code.Length > 0
                    && Succeeded(ActionTypes.PhoneLogin, new ActionParamer { Str0 = number, Str1 = countryCode, Str2 = code }))
                {
                    return SignedIn();
                }
            }
        }

        /// <summary>
        /// Once signed in, the A/B settings are fetched (the first sign-in of a run only), as
        /// ABSettingConfigHelper asks.
        /// </summary>
        private static bool SignedIn()
        {
            ABSettingConfigHelper.initUpdateSettingsImmediately();
            return true;
        }

        /// <summary>
        /// "+1 555 0100" gives country code "1" and number "5550100"; without the two parts, null.
        /// </summary>
        private static void ParsePhone(string answer, out string countryCode, out string number)
        {
            var parts = answer.Trim().TrimStart('+').Split(new[] { ' ', '-' }, 2, StringSplitOptions.RemoveEmptyEntries);
            countryCode = parts.Length == 2 ? parts[0] : null;
            number = parts.Length == 2 ? parts[1].Replace(" ", "").Replace("-", "") : null;
        }

        /// <summary>
        /// Runs the task and waits for its reply; a sign-in task has signed the account in by then.
        /// </summary>
        private static bool Succeeded(ActionTypes type, ActionParamer para)
        {
            var reply = new TaskCompletionSource<JToken>();
            para.SuccessCallback = data => reply.TrySetResult(data);
            Market.Instance.RunTask(type, para);
            return reply.Task.Result?.Value<string>("status") == "success";
        }
    }
}
