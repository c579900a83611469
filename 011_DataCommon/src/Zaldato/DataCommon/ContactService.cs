using System.IO;
using System.Windows;
using Zaldato.CommonHelper;
using Zaldato.DataCommon.Storage;
using Zaldato.DataModel;

namespace Zaldato.DataCommon
{
	/// <summary>
	/// Holds two hashes of contacts; comparing them to new hashes can show whether the data has
	/// changed.
	/// </summary>
	public static class ContactService
	{
		private static string contactsHash;

		private static string parsedContactsHash;

		/// <summary>
		/// Cache folder of the Nerv file-transfer engine.
		/// </summary>
		public static string NervPath
		{
			get { return Directory.CreateDirectory(Path.Combine(PersistentStorage.RootPath, "nerv")).FullName; }
		}

		/// <summary>
		/// Config folder of the Nerv file-transfer engine.
		/// </summary>
		public static string NervConfigPath
		{
			get { return Directory.CreateDirectory(Path.Combine(PersistentStorage.RootPath, "nerv", "config")).FullName; }
		}

		/// <summary>
		/// Country code of the signed-in user's phone number; null before sign-in.
		/// </summary>
		public static string GetPhoneCountryCode()
		{
			return ZALDATO.Instance.User.PhoneCC;
		}
    }
}
