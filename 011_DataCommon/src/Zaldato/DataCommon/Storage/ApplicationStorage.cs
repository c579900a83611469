using Zaldato.DataModel.Models;

namespace Zaldato.DataCommon.Storage
{
	/// <summary>
	/// Single instance that stores settings in the "Settings" table.
	/// </summary>
	public class ApplicationStorage : PersistentStorage
	{
		private const string TABLE_SETTINGS = "Settings";

		private static ApplicationStorage instance;
    }
}
