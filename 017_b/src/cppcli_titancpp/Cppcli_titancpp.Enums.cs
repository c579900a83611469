/*
 * Declares int-backed enums for network kind, download and upload type, task state, priority, M3U8
 * fetch codes and extension keys. Each enum starts at zero and counts up by one, so its numeric
 * values are fixed by member order.
 */
namespace cppcli_titancpp
{
	public enum MediaNetworkType : int
	{
		NNONE = 0,
		TwoG = 1,
		ThreeG = 2,
		FourG = 3,
		FiveG = 4,
		NWifi = 5,
	}

	public enum NervBatchUploadTaskExtInfoKey : int
	{
		IMOIMUPLOADJSONDATA = 0,
	}

	public enum NervDownloadType : int
	{
		NONE = 0,
		FILE = 1,
		SHORTVIDEO = 2,
		BIGFILE = 3,
		LONGVIDEO = 4,
	}

	public enum NervM3U8UrlFetchCode : int
	{
		NoM3u8 = 0,
		CPROC = 1,
		CPARTIALDONE = 2,
		CALLDONE = 3,
		CERROR = 4,
	}

	public enum NervPriority : int
	{
		/// <summary>
		/// Zero is NORMAL, not the lowest value: Low is 1 and HIGH is 2.
		/// </summary>
		NORMAL = 0,
		Low = 1,
		HIGH = 2,
	}

	public enum NervTaskState : int
	{
		RUNNING = 0,
		WAITING = 1,
		PAUSED = 2,
		DONE = 3,
		ERROR = 4,
		UNKNOWN = 5,
	}

	public enum NervUploadExtendMapKey : int
	{
		TRANSCODEKEY = 0,
		WATERPIRNTKEY = 1,
		CRC32KEY = 2,
		BUSINESSKEY = 3,
		COUNTRYKEY = 4,
		EXTRAAUDIOKEY = 5,
		WebParamKey = 6,
		NOFCODECKEY = 7,
		HEADPICURLKEY = 8,
		MD5KEY = 9,
	}

	public enum NervUploadResultUrlType : int
	{
		Raw = 0,
		Indexed = 1,
		Both = 2,
	}

	public enum NervUploadType : int
	{
		NONE = 0,
		FILE = 1,
		SHORTVIDEO = 2,
		IMAGE = 3,
		BIGFILE = 4,
		BATCH = 5,
	}
}
