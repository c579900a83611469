/*
 * Keeps the messenger's device-wide settings. One shared instance loads a handful of values from
 * ApplicationStorage when first used. Each persisted property's setter passes the value through
 * BaseModel's SetProperty and then writes it back under its key, so the field and the stored table
 * stay in step. Writing null to a string property removes its key from the store. The device id
 * (Udid) lives in the Windows registry or, elsewhere, in the same store. The backend host also
 * sets FileHelper.PhotoServerUrl, while the remote-switch auto-properties live in memory only.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Win32;
using Newtonsoft.Json;
using Zaldato.CommonHelper;
using Zaldato.DataCommon.Storage;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.NetModel;

namespace Zaldato.DataCommon
{
    public class ApplicationSettings : BaseModel
    {
		private static readonly Lazy<ApplicationSettings> lazy = new Lazy<ApplicationSettings>(() => new ApplicationSettings());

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

		private const string STARTUP_REGISTRY_KEY = "Zaldato Messenger";

		private const string STARTUP_REGISTRY_PATH = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run";

		private const string UDID_REGISTRY_PATH = "SOFTWARE\\zaldato.im\\ZaldatoMessenger";

		private const string UDID_REGISTRY_KEY = "UDID";

		private const string HAS_PENDING_UPDATES_KEY = "has_pending_updates";

		private const string START_MINIMIZED_ON_NEXT_START_KEY = "start_minimized_on_next_start";

		private const string LAST_IMODNS_RESULT = "last_imodns_result";

		private const string LANGUAGE_KEY = "language";

		private const string LAST_RUN_TIME_KEY = "last_run_time";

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

		private IList<ZaldatoDNSEndpoint> lastImodnsResult;

        private string language;

		private bool loadMaxSizeWindow;

		private EnumStartupMode startupMode;

		private string lastRunTime;

		private string backendHostName;

		/// <summary>
		/// Private, so only the Lazy field builds it, once. Only these six values are loaded here;
		/// every other field starts at its type's default.
		/// </summary>
		private ApplicationSettings()
		{
			ApplicationStorage storage = ApplicationStorage.Instance;
			cookieUid = storage.GetString(COOKIE_UID_KEY);
			cookie = storage.GetString(COOKIE_KEY);
			// A missing or unparseable stored value reads as false.
			hasCreateFileTransfer = storage.GetBool(HAS_CREATE_FLIE_TRANSFER);
			language = storage.GetString(LANGUAGE_KEY);
			lastRunTime = storage.GetString(LAST_RUN_TIME_KEY);
			backendHostName = storage.GetString(BACKEND_HOST_NAME_KEY);
			FileHelper.PhotoServerUrl = "http://" + BackendHostName;
		}

		public static ApplicationSettings Instance => lazy.Value;

		/// <summary>
		/// This device's id, made once and kept from then on.
		/// </summary>
		public string Udid
		{
			get
			{
				// Null and empty both mean not yet known, so an empty stored id is replaced rather
				// than kept.
				if (string.IsNullOrEmpty(udid))
				{
					udid = ReadUdid();
					if (string.IsNullOrEmpty(udid))
					{
						// Format "N" gives 32 hex digits with no hyphens.
						udid = Guid.NewGuid().ToString("N");
						// Written at once, so later starts read this same id instead of making a
						// new one.
						WriteUdid(udid);
					}
				}
				return udid;
			}
		}

		/// <summary>
		/// The messenger server's "host[:port]"; the server stand-in on this machine until one is set.
		/// </summary>
		public string BackendHostName
		{
			get { return string.IsNullOrWhiteSpace(backendHostName) ? "127.0.0.1:18080" : backendHostName.Trim(); }
			set
			{
				// The field is set before PhotoServerUrl is rebuilt, because that line reads the
				// new host back through the getter.
				SetProperty(ref backendHostName, value);
				ApplicationStorage.Instance.SetString(BACKEND_HOST_NAME_KEY, value);
				FileHelper.PhotoServerUrl = "http://" + BackendHostName;
			}
		}

		public string CookieUid
		{
			get { return cookieUid; }
			set
			{
				SetProperty(ref cookieUid, value);
				// A null uid removes the key rather than storing an entry.
				ApplicationStorage.Instance.SetString(COOKIE_UID_KEY, value);
			}
		}

		/// <summary>
		/// The cookie of the last sign-in; with CookieUid it signs the account in at the next start.
		/// </summary>
		public string Cookie
		{
			get { return cookie; }
			set
			{
				SetProperty(ref cookie, value);
				ApplicationStorage.Instance.SetString(COOKIE_KEY, value);
			}
		}

		public bool HasCreateFileTransfer
		{
			get { return hasCreateFileTransfer; }
			set
			{
				SetProperty(ref hasCreateFileTransfer, value);
				// Stored as the text "True" or "False", which GetBool parses back.
				ApplicationStorage.Instance.SetBool(HAS_CREATE_FLIE_TRANSFER, value);
			}
		}

		/// <summary>
		/// Two-letter UI language, e.g. "de"; the system's UI language until one is set.
		/// </summary>
		public string Language
		{
			// The stored value is returned as it is, with no check that it has two letters.
			get { return string.IsNullOrEmpty(language) ? CultureInfo.CurrentUICulture.TwoLetterISOLanguageName : language; }
			set
			{
				SetProperty(ref language, value);
				ApplicationStorage.Instance.SetString(LANGUAGE_KEY, value);
			}
		}

		/// <summary>
		/// Start time noted by RunTimeHelper; empty after a clean exit.
		/// </summary>
		public string LastRunTime
		{
			get { return lastRunTime; }
			set
			{
				SetProperty(ref lastRunTime, value);
				ApplicationStorage.Instance.SetString(LAST_RUN_TIME_KEY, value);
			}
		}

		// Switches from the remote A/B settings (ABSettingConfigHelper), set at each refresh.
		public string ABSettingFlagsV2 { get; set; }

		/// <summary>
		/// None of these remote switches is written to storage; after a start they hold null, false
		/// or 0 until set.
		/// </summary>
		public List<string> AntiNatProxyCC { get; set; }

		public string ProxyDefaultIPs { get; set; }

		public string NormalDefaultIPs { get; set; }

		public bool CanLogAppCenter { get; set; }

		public bool DataNetworkReportEnable { get; set; }

		public bool SignalComplexConnectEnable { get; set; }

		public bool StartChatCheckConnection { get; set; }

		public bool SignalSupportHttplpEnable { get; set; }

		public bool AvSignalingV2 { get; set; }

		public int AvSignalingStatSampleRate { get; set; }

		public bool ZaldatoDnsOpt { get; set; }

		public bool ZaldatoDnsRemoteCdnOpt { get; set; }

		public bool ZaldatoWindowThemeModeSwitchEnable { get; set; }

		public string QrScanVersion { get; set; }

		/// <summary>
		/// Windows keeps the UDID in the registry; elsewhere it goes to the settings store.
		/// </summary>
		private static string ReadUdid()
		{
			if (OperatingSystem.IsWindows())
			{
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(UDID_REGISTRY_PATH))
				{
					// A missing registry path, or a value that isn't a string, gives null, and
					// Udid then makes a new id.
					return key?.GetValue(UDID_REGISTRY_KEY) as string;
				}
			}
			return ApplicationStorage.Instance.GetString(UDID_REGISTRY_KEY);
		}

		private static void WriteUdid(string value)
		{
			if (OperatingSystem.IsWindows())
			{
				// CreateSubKey opens the path and creates it when missing, so the first write
				// doesn't fail on a new machine.
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(UDID_REGISTRY_PATH))
				{
					key.SetValue(UDID_REGISTRY_KEY, value);
				}
				// Returns here so that on Windows the id is kept only in the registry, where
				// ReadUdid looks for it.
				return;
			}
			ApplicationStorage.Instance.SetString(UDID_REGISTRY_KEY, value);
		}
    }
}
