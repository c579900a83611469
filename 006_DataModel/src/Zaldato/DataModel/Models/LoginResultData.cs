/*
 * Plain public fields that carry the outcome of a login or code request back to the caller.
 */
using Zaldato.DataModel.Enums;
using Zaldato.Language;

namespace Zaldato.DataModel.Models
{
    public class LoginResultData
    {
        public string ErrorMessage;
        public string Message;
        public bool CodeRequested;
        public bool NoAccount;
        // true：信令发送成功， false: 信令发送失败
        public bool IsCodeSent;
    }
}
