using System;
using Zaldato.CommonHelper;
using Zaldato.CommonHelper.CommonHelpers;
using Zaldato.DataModel.Models;

namespace Zaldato.DataCommon
{
    /// <summary>
    /// Static session state; the Lazy field creates one shared instance on first use.
    /// </summary>
    public class ApplicationProperties : BaseModel
    {
		private static readonly Lazy<ApplicationProperties> lazy;

		private bool isSignedOn;

		private int dispatcherResets;

		private bool cookieSignOnFailed;

		private ZaldatoVersion zaldatoVersion;

		private bool showOpenUrlHelperPopout;

		private bool autoOpenOpenUrlPopout;

		private bool chatsRefreshed;

		private bool unreadCountRefreshed;
    }
}
