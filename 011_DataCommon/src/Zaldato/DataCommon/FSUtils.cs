using Zaldato.CommonHelper.CommonHelpers;
using System;
using System.IO;
using System.Security.AccessControl;
using System.Windows;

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
	}
}
