using System.Windows;
using Zaldato.CommonHelper;
using Zaldato.CommonHelper.CommonHelpers;
using Zaldato.CommonHelper.CommonHelpers.Interface;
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
    }
}
