/*
 * Forwards a download to the shared ZensalioNervTask instance, always tagged as FileType.BUZZ,
 * passing both optional callbacks through unchanged.
 */
using Zaldato.DataCore.Tasks;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using System;

namespace Zaldato.Dispatcher.Helpers
{
	public class DownloadHelper
	{
		public static void Download(string keyName, string fileUrl, string fileName, Action<CompletedCallbackArgs> completedCallback = null, Action<ProgressCallbackArgs> progressCallback = null)
		{
			ZensalioNervTask.Instance.DownloadFile(keyName, fileUrl, fileName, FileType.BUZZ, completedCallback, progressCallback);
		}
	}
}
