using System.IO;
using Zaldato.DataCommon.Storage;
using Zaldato.DataCommon;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Models.Messages;
using Zaldato.DataModel;
using Zaldato.CommonHelper;

namespace Zaldato.DataCommon.Storage
{
    /// <summary>
    /// Per-user store, keyed by uid; uidInLogin keeps the uid used during sign-in separate.
    /// </summary>
    public class UserStorage : PersistentStorage
    {
		private const string TABLE_SETTINGS = "Settings";

		private static UserStorage instance;

		private string uid;

		private string uidInLogin;

		private static readonly object sync = new object();

		/// <summary>
		/// Folder name used while no user is signed in.
		/// </summary>
		private const string NO_USER_FOLDER = "default";

		private UserStorage(string uid) : base(Path.Combine(RootPath, "users", uid ?? NO_USER_FOLDER), TABLE_SETTINGS)
		{
			this.uid = uid;
		}

		/// <summary>
		/// The storage of the signed-in user (ZALDATO.Instance.User.Uid); a new one opens when the
		/// user changes.
		/// </summary>
		public static UserStorage Instance
		{
			get
			{
				lock (sync)
				{
					string currentUid = ZALDATO.Instance.User.Uid;
					if (instance == null || instance.uid != currentUid)
					{
						instance = new UserStorage(currentUid);
					}
					return instance;
				}
			}
		}

		/// <summary>
		/// The user's folder: settings, local database, downloads and emoji data.
		/// </summary>
		public string GetUserPath()
		{
			return StoragePath;
		}

		/// <summary>
		/// The local SQLite database file of this user.
		/// </summary>
		public string GetDBPath()
		{
			return Path.Combine(StoragePath, "zaldato.db");
		}

		/// <summary>
		/// JSON file of the emoji lists (EmojiHelper).
		/// </summary>
		public string GetEmojiDataPath()
		{
			return Path.Combine(StoragePath, "emoji.json");
		}
    }
}
