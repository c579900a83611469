using System;
using System.Reflection;
using Zaldato.CommonHelper;
using Zaldato.DataModel.Models;

namespace Zaldato.DataCommon
{
    /// <summary>
    /// Static session state; the Lazy field creates one shared instance on first use.
    /// </summary>
    public class ApplicationProperties : BaseModel
    {
		private static readonly Lazy<ApplicationProperties> lazy = new Lazy<ApplicationProperties>(() => new ApplicationProperties());

		private bool isSignedOn;

		private int dispatcherResets;

		private bool cookieSignOnFailed;

		private ZaldatoVersion zaldatoVersion;

		private bool showOpenUrlHelperPopout;

		private bool autoOpenOpenUrlPopout;

		private bool chatsRefreshed;

		private bool unreadCountRefreshed;

		private bool avIsInCall;

		private bool tabThroughChats;

		public static ApplicationProperties Instance => lazy.Value;

		/// <summary>
		/// False in Debug builds, which keep the debug request map (DebugProtocolData).
		/// </summary>
		public bool IsRelease
		{
#if DEBUG
			get { return false; }
#else
			get { return true; }
#endif
		}

		/// <summary>
		/// Selects the A/B settings test environment; read once when ABSettingConfigHelper starts,
		/// so the program sets it before that.
		/// </summary>
		public bool IsABGray { get; set; }

		/// <summary>
		/// The program's version: major, minor and build of the started assembly.
		/// </summary>
		public ZaldatoVersion Version
		{
			get
			{
				if (zaldatoVersion == null)
				{
					System.Version v = (Assembly.GetEntryAssembly() ?? typeof(ApplicationProperties).Assembly).GetName().Version;
					zaldatoVersion = new ZaldatoVersion(v.Major, v.Minor, Math.Max(v.Build, 0));
				}
				return zaldatoVersion;
			}
		}

		public bool AVIsInCall
		{
			get { return avIsInCall; }
			set { SetProperty(ref avIsInCall, value); }
		}

		public bool TabThroughChats
		{
			get { return tabThroughChats; }
			set { SetProperty(ref tabThroughChats, value); }
		}
    }
}
