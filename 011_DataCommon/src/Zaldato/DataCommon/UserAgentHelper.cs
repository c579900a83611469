using System.Windows;
using Zaldato.CommonLog;

namespace Zaldato.DataCommon
{
	/// <summary>
	/// The fallback name "Unknown" is used when the Windows version cannot be named.
	/// </summary>
	public class UserAgentHelper
	{
		private const string UNKNOWN_WINDOWS_NAME = "Unknown";
    }
}
