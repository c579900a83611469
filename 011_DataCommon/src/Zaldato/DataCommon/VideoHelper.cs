using MetadataExtractor;
using MetadataExtractor.Formats.QuickTime;
using System.Text.RegularExpressions;


using System.Text.RegularExpressions;
using Zaldato.CommonLog;
using Zaldato.CommonHelper;

namespace Zaldato.DataCommon
{
    public class VideoHelper
    {
		/// <summary>
		/// Resolved once, when the class is first used.
		/// </summary>
		private static readonly string ffmpegPath = VideoHelper.GetFFmpegExePath();

		/// <summary>
		/// Captures the word characters after "wh:" and any whitespace.
		/// </summary>
		private static Regex regwh = new Regex("wh:\\s*(\\w*)");

		private static Regex regr = new Regex("\\d+", RegexOptions.Compiled);
    }
}
