using System;
using System.IO;
using CSharpTest.Net.Collections;
using Zaldato.CommonHelper;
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

		/// <summary>
		/// Folder of all stored state: ApplicationData/zaldato, beside the logs.
		/// </summary>
		public static string RootPath
		{
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "zaldato"); }
		}

		/// <summary>
		/// Opens (or creates) the table file tableName in folder.
		/// </summary>
		protected PersistentStorage(string folder, string tableName)
		{
			if (!setupDone)
			{
				setupDone = true;
				LogHelper.Info("storage root: " + RootPath);
			}
			Directory.CreateDirectory(folder);
			StoragePath = folder;
			bTree = new BPlusTree<string, string>(Path.Combine(folder, tableName + ".db"));
		}

		/// <summary>
		/// The folder this storage keeps its files in.
		/// </summary>
		public string StoragePath { get; private set; }

		public string GetString(string key, string defaultValue = null)
		{
			string value;
			return bTree.TryGetValue(key, out value) ? value : defaultValue;
		}

		/// <summary>
		/// A null value removes the key.
		/// </summary>
		public void SetString(string key, string value)
		{
			if (value == null)
			{
				bTree.Remove(key);
			}
			else
			{
				bTree[key] = value;
			}
		}

		public bool GetBool(string key, bool defaultValue = false)
		{
			bool value;
			return bool.TryParse(GetString(key), out value) ? value : defaultValue;
		}

		public void SetBool(string key, bool value)
		{
			SetString(key, value.ToString());
		}
    }
}
