/*
 * The device-wide settings store: a single instance whose key/value table is Settings.db under
 * RootPath.
 */
using Zaldato.DataModel.Models;

namespace Zaldato.DataCommon.Storage
{
	public class ApplicationStorage : PersistentStorage
	{
		private const string TABLE_SETTINGS = "Settings";

		private static ApplicationStorage instance;

		private static readonly object sync = new object();

		private ApplicationStorage() : base(RootPath, TABLE_SETTINGS)
		{
		}

		public static ApplicationStorage Instance
		{
			get
			{
				lock (sync)
				{
					// The lock makes concurrent first calls share one instance.
					return instance ?? (instance = new ApplicationStorage());
				}
			}
		}
    }
}
