/*
 * Per-user preferences exposed through one lazily created shared model. The GDPR consent flag is
 * not cached between calls: every read and every write goes to whichever UserStorage belongs to
 * the signed-in user.
 */
using System;
using System.Windows;
using Zaldato.DataCommon.Storage;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;

namespace Zaldato.DataCommon
{
    public class UserSettings : BaseModel
    {
		private static readonly Lazy<UserSettings> lazy = new Lazy<UserSettings>(() => new UserSettings());

		private bool enableRealtimeChat;

		private const  string THEME_KEY = "theme";

		private const string SHOW_NOTIFICATIONS_KEY = "show_notifications";

		private const string PLAY_SOUNDS_KEY = "play_sounds";

		private const string POP_TASKBAR_KEY = "pop_taskbar";

		private const string IS_CHATS_TAB_ACTIVE_KEY = "is_chats_tab_open";

		private const string LAST_DAILY_ACTIVITY_LOG_KEY = "last_daily_activity_log";

		private const string SELECTED_STICKERS_PACK_KEY = "selected_stickers_pack";

		private const string LAST_STICKER_PACKS_SYNC_KEY = "last_sticker_packs_sync";

		private const string HAS_ACCEPTED_GDPR = "has_accepted_gdpr";

		private const string ENABLE_REALTIME_CHAT_KEY = "enable_realtime_chat";

		private string theme;

		private bool showNotifications;

		private bool playSounds;

		private bool popInTaskbar;

		private bool isChatsTabActive;

		private long lastDailyActivityLog;

		private string selectedStickersPack = "original";

		private long lastStickerPacksSync;

		private bool hasAcceptedGdpr;
        private PlugEnum _plugSelectedItem;

        private bool isCodeSignIn;

        public static UserSettings Instance => lazy.Value;

        /// <summary>
        /// Read from the signed-in user's storage, so it follows a change of user.
        /// </summary>
        public bool HasAcceptedGdpr
        {
            // The assignment refreshes the cached field on every read, so after a change of user
            // the next read gives that user's value. A user with no stored key reads false.
            get { return hasAcceptedGdpr = UserStorage.Instance.GetBool(HAS_ACCEPTED_GDPR); }
            set
            {
                // Written to storage before SetProperty, so the stored value is in place before
                // the field changes. Before sign-in it goes to the "default" user folder.
                UserStorage.Instance.SetBool(HAS_ACCEPTED_GDPR, value);
                SetProperty(ref hasAcceptedGdpr, value);
            }
        }
    }
}
