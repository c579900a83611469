/*
 * Declares login-screen statistic events as empty subclasses of BaseLoginSinglnActionsModel, each
 * tagged with its own event name. Only the two click actions take a constructor argument, which
 * they store as a PageTypeEnum in the inherited PageType.
 */
using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Models
{
    [ZensalioDataStatistic(Event = "phone_login_show")]
    public class PhoneLoginShowAction : BaseLoginSinglnActionsModel
    {
    }

    [ZensalioDataStatistic( Event = "qr_code_login_show")]
    public class QrCodeLoginShowAction : BaseLoginSinglnActionsModel
    {
    }

    [ZensalioDataStatistic(Event = "qr_code_scan_succ")]
    public class QrCodeScanSuccAction : BaseLoginSinglnActionsModel
    {
    }

    [ZensalioDataStatistic( Event = "login_with_qr_code")]
    public class LoginWithQrCodeAction : BaseLoginSinglnActionsModel
    {
    }

    [ZensalioDataStatistic( Event = "login_with_phone")]
    public class LoginWithPhoneAction : BaseLoginSinglnActionsModel
    {
    }

    [ZensalioDataStatistic( Event = "pc_registerguide_click")]
    public class PCRegisterguideClickAction : BaseLoginSinglnActionsModel
    {
        /// <summary>
        /// With this as its only constructor, the class cannot be built without a page type.
        /// </summary>
        public PCRegisterguideClickAction(PageTypeEnum pageType)
        {
            PageType = pageType;
        }
    }

    [ZensalioDataStatistic(Event = "pc_howscan_click")]
    public class PCHowscanClickAction : BaseLoginSinglnActionsModel
    {
        public PCHowscanClickAction(PageTypeEnum pageType)
        {
            PageType = pageType;
        }
    }
}
