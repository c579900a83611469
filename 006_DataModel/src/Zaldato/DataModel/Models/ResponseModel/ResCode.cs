/*
 * Holds five response status strings as constants: success, ok, error, sent and fail.
 */
namespace Zaldato.DataModel.Models.ResponseModel
{
    /// <summary>
    /// 响应状态码
    /// </summary>
    public static class ResCode
    {
        public const string Code_SUC = "success";
        public const string Code_OK = "ok";
        public const string Code_ERROR = "error";
        public const string Code_SENT = "sent";
        public const string Code_FAIL = "fail";
    }
}
