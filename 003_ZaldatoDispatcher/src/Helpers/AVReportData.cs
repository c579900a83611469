/*
 * Holds two shared static strings that Clear resets to null together.
 */
namespace Zaldato.Dispatcher.Helpers
{
	public class AVReportData
	{
		public static string _convid;
		public static string _ab_str;

		public static void Clear()
		{
			_convid = null;
			_ab_str = null;
		}
	}
}
