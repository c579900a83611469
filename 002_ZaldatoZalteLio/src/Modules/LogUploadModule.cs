/*
 * Holds the outcome of one log upload under the code "05000051": whether the DLL exists, the file
 * count and total size, the zip size, a success flag and the error text.
 */
using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Modules
{
	/// <summary>
	/// 日志上传事件
	/// </summary>
	[ZensalioDataStatistic("05000051")]
	public class LogUploadModule : BaseModule
	{
		/// <summary>
		/// Action defaults to "1"; XlogDllExist and IsUploadSuccess below are int rather than bool.
		/// </summary>
		[ZensalioDataStatistic(null, "action")]
		public string Action { get; set; } = "1";
		[ZensalioDataStatistic(null, "xlog_dll_exist")]
		public int XlogDllExist { get; set; }
		[ZensalioDataStatistic(null, "logfile_size")]
		public long LogFilesSize { get; set; }
		[ZensalioDataStatistic(null, "zip_size")]
		public long ZipSize { get; set; }
		[ZensalioDataStatistic(null, "logfile_count")]
		public int LogFilesCount { get; set; }
		[ZensalioDataStatistic(null, "is_upload_suc")]
		public int IsUploadSuccess { get; set; }
		[ZensalioDataStatistic(null, "error_msg")]
		public string ErrorMsg { get; set; }
	}
}
