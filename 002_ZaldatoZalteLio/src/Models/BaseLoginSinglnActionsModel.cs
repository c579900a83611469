/*
 * Holds the shared shape of login and sign-up statistics as an abstract model. Nested enums give
 * each value a ZensalioDataStatistic name. Private nullable fields of those enums, plus text
 * fields and a flag, start as null, so an unset value is distinct from every enum member. PageType
 * is read and written through a property whose attribute names it "page_type".
 */
using Zaldato.ZalteLio.Attributes;
using System;

namespace Zaldato.ZalteLio.Models
{
    /// <summary>
    /// 登录/注册
    /// </summary>
    public abstract class BaseLoginSinglnActionsModel : BaseModel
    {
        /// <summary>
        /// 登录类型
        /// </summary>
        public enum LoginTypeEnum
        {
            /// <summary>
            /// Fail is declared first, so it is the 0 value of LoginTypeEnum; loginType below
            /// starts at null, not Fail.
            /// </summary>
            [ZensalioDataStatistic(name: "fail")]
            Fail,
            [ZensalioDataStatistic(name: "login")]
            Login
        }

        /// <summary>
        /// 页面类型
        /// </summary>
        public enum PageTypeEnum
        {
            [ZensalioDataStatistic(name: "phone")]
            Phone,
            [ZensalioDataStatistic(name: "qr_code")]
            QrCode
        }

        /// <summary>
        /// 手机号验证
        /// </summary>
        public enum PhoneStatusEnum
        {
            [ZensalioDataStatistic(name: "nophone")]
            NoPhone,
            [ZensalioDataStatistic(name: "invalid")]
            Invaild,
            [ZensalioDataStatistic(name: "valid")]
            Valid
        }

        /// <summary>
        /// 发送请求返回值
        /// </summary>
        [Obsolete]
        public enum RequestErrorEnum
        {
            /// <summary>
            /// Ok, the first member, is value 0; the rest follow in declared order up to
            /// WrongFormat at 7.
            /// </summary>
            [ZensalioDataStatistic(name: "ok")]
            Ok,
            [ZensalioDataStatistic(name: "iat_verified")]
            IatVertified,
            [ZensalioDataStatistic(name: "block")]
            Block,
            [ZensalioDataStatistic(name: "server_error")]
            ServerError,
            [ZensalioDataStatistic(name: "sms_block")]
            SmsBlock,
            [ZensalioDataStatistic(name: "spam_check")]
            SpamCheck,
            [ZensalioDataStatistic(name: "too_short")]
            TooShort,
            [ZensalioDataStatistic(name: "wrong_format")]
            WrongFormat
        }

        /// <summary>
        /// 发送情况
        /// </summary>
        public enum RequestStatusEnum
        {
            /// <summary>
            /// The name "ok" is also used by RequestErrorEnum.Ok, though the two enums are separate
            /// types.
            /// </summary>
            [ZensalioDataStatistic(name: "ok")]
            Ok,
            [ZensalioDataStatistic(name: "error")]
            Error
        }

        /// <summary>
        /// 发送请求类型
        /// </summary>
        public enum RequestTypeEnum
        {
            /// <summary>
            /// RequestTypeEnum and VerifyTypeEnum each hold only one value, so the reported value
            /// is always "zaldato_team" whenever it is set.
            /// </summary>
            [ZensalioDataStatistic(name: "zaldato_team")]
            ZaldatoTeam
        }

        /// <summary>
        /// 验证类型
        /// </summary>
        public enum VerifyTypeEnum
        {
            [ZensalioDataStatistic(name: "zaldato_team")]
            ZaldatoTeam
        }

        #region Message fields
        /// <summary>
        /// Without the nullable type an unset page type would read as Phone, the 0 member.
        /// </summary>
        private PageTypeEnum? pageType = null;

        private string firstText = null;

        private string secondText = null;

        private PhoneStatusEnum? phoneStatus = null;

        private LoginTypeEnum? loginType = null;

        private RequestTypeEnum? requestType = null;

        private RequestStatusEnum? requestStatus = null;

        private string thirdText = null;

        /// <summary>
        /// A nullable bool has three states here: true, false, and null for not set.
        /// </summary>
        private bool? flag = null;

        private string fourthText = null;

        private VerifyTypeEnum? verifyType = null;

        #endregion

        /// <summary>
        /// A plain pass-through to pageType with no checks; reading it before any set returns null.
        /// </summary>
        [ZensalioDataStatistic(null, "page_type", null, true)]
        public PageTypeEnum? PageType
        {
            get { return pageType; }
            set { pageType = value; }
        }
    }
}
