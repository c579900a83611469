using Zaldato.DataCommon.Storage;
using Zaldato.DataModel.Models.DTOs;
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
    }
}
