using CSharpTest.Net.Collections;
using Zaldato.CommonHelper;
using Zaldato.CommonHelper.CommonHelpers;
using Zaldato.CommonLog;
using Zaldato.DataModel.Models;

namespace Zaldato.DataCommon.Storage
{
	public abstract class PersistentStorage
	{
		/// <summary>
		/// Static, so any setup it guards runs once per process for every subclass.
		/// </summary>
		private static bool setupDone = false;

		private BPlusTree<string, string> bTree;
    }
}
