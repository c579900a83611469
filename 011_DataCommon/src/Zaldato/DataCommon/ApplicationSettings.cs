using System;
using System.Collections.Generic;
using Microsoft.Win32;
using Newtonsoft.Json;
using Zaldato.CommonHelper.CommonHelpers;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.NetModel;

namespace Zaldato.DataCommon
{
    /// <summary>
    /// One shared instance, created lazily. The *_KEY constants are storage keys; renaming one
    /// loses values already saved under the old key.
    /// </summary>
    public class ApplicationSettings : BaseModel
    {
		private static readonly Lazy<ApplicationSettings> lazy;

		private const  string SHOW_DISPATCHER_VIEW_KEY = "show_dispatcher_view";

		private const string BACKEND_HOST_NAME_KEY = "backend_host_name";

		private const string COOKIE_UID_KEY = "cookie_uid";

		private const string PHONE_NUMBER_KEY = "phone_number";

		private const string COUNTRY_CODE_KEY = "phone_cc";

		private const string COOKIE_KEY = "cookie";

		private const string IS_COOKIE_SIGNED_ON_KEY = "is_cookie_signed_on";

		private const string SHOW_DEV_TOOLS_KEY = "show_dev_tools";

		private const string THEME_KEY = "theme";

		private const string LAST_DAILY_ACTIVITY_LOG_KEY = "last_daily_activity_log";

		private const string LAST_IMAGES_CACHE_ENSURE_LIMIT_KEY = "last_images_cache_ensure_limit";

		private const string HAS_SIGNED_ON_BEFOR_KEY = "has_signed_on_before";

		private const string HAS_SENT_NO_ACCOUNT = "has_sent_no_account";

		private const string HAS_SIGNED_ON_AFTER_SENDING_NO_ACCOUNT = "has_signed_on_after_sending_no_account";

		private const string HAS_SENT_WRONG_CODE = "has_sent_wrong_code";

		private const string HAS_SIGNED_ON_AFTER_SENDING_WRONG_CODE = "has_signed_on_after_sending_wrong_code";

		private const string HAS_CREATE_FLIE_TRANSFER = "has_create_file_transfer";

		/// <summary>
		/// Registry value name under the Run key below, which controls starting with Windows.
		/// </summary>
		private const string STARTUP_REGISTRY_KEY = "Zaldato Messenger";

		private const string STARTUP_REGISTRY_PATH = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run";

		/// <summary>
		/// The UDID is kept in the registry rather than the settings store, under this path and
		/// value name.
		/// </summary>
		private const string UDID_REGISTRY_PATH = "SOFTWARE\\zaldato.im\\ZaldatoMessenger";

		private const string UDID_REGISTRY_KEY = "UDID";

		private const string HAS_PENDING_UPDATES_KEY = "has_pending_updates";

		private const string START_MINIMIZED_ON_NEXT_START_KEY = "start_minimized_on_next_start";

		private const string LAST_IMODNS_RESULT = "last_imodns_result";

		private const string LANGUAGE_KEY = "language";

		/// <summary>
		/// Command-line argument marking a launch at Windows startup.
		/// </summary>
		public const string STARTUP_COMMAND_AUTORUN = "-autorun";

		private readonly string startupCommand;

		private string cookie;

		private bool hasPendingUpdates;

		private bool startMinimizedOnNextStart;

		private string udid;

		private bool showDispatcherView;

		private string cookieUid;

		private bool isCookieSignedOn;

		private string phoneNumber;

		private string countryCode;

		private string phoneCountryCode;

		private bool showDevTools;

		private bool startOnWindowsStartup;

		private string theme;

		private long lastDailyActivityLog;

		private long lastImagesCacheEnsureLimit;

		private bool hasSignedOnBefore;

		private bool hasSentNoAccount;

		private bool hasSignedOnAfterSendingNoAccount;

		private bool hasSentWrongCode;

		private bool hasSignedOnAfterSendingWrongCode;

		private bool hasCreateFileTransfer;

		/// <summary>
		/// Holds a list of endpoints and is therefore stored as serialized text rather than as a
		/// single value.
		/// </summary>
		private IList<ZaldatoDNSEndpoint> lastImodnsResult;

        private string language;

		private bool loadMaxSizeWindow;

		private EnumStartupMode startupMode;
    }
}
