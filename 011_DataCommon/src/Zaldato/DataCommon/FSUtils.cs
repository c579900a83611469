using System;
using System.IO;
using System.Security.AccessControl;
using System.Windows;
using Zaldato.DataCommon.Storage;
using Zaldato.DataModel.Enums;

namespace Zaldato.DataCommon
{
	public static class FSUtils
	{
		/// <summary>
		/// Temporary directory size limit in bytes: 400,000,000, about 381 MiB.
		/// </summary>
		private const int MAX_TMP_DIR_SIZE = 400000000;

		/// <summary>
		/// Carries the stream, buffer, path and callback through one asynchronous read.
		/// </summary>
		private class ReadFileStateObject
		{
			public FileStream FileStream;

			public byte[] ByteArray;

			public string FilePath;

			public Action<byte[]> Callback;
		}

		/// <summary>
		/// Where a downloaded file of downType is kept: the user's downloads folder for that type;
		/// a rooted fileName is kept as it is.
		/// </summary>
		public static string GetDownloadFileFullName(FileType downType, string fileName)
		{
			string folder = Path.Combine(UserStorage.Instance.GetUserPath(), "downloads", downType.ToString().ToLowerInvariant());
			Directory.CreateDirectory(folder);
			return Path.Combine(folder, fileName);
		}
	}
}
