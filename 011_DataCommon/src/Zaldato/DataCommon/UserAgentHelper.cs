/*
 * Builds the program's User-Agent text from its version, a Windows name derived from the OS
 * version number, and the OS bitness.
 */
using System;
using System.Windows;
using Zaldato.CommonLog;

namespace Zaldato.DataCommon
{
	public class UserAgentHelper
	{
		private const string UNKNOWN_WINDOWS_NAME = "Unknown";

		/// <summary>
		/// e.g. "Zaldato/1.2.3 (Windows 10; x64)".
		/// </summary>
		public static string GetUA()
		{
			// This reports the OS's bitness, not the process's: a 32-bit build on 64-bit Windows
			// still says x64.
			return string.Format("Zaldato/{0} ({1}; {2})", ApplicationProperties.Instance.Version, GetWindowsName(),
				Environment.Is64BitOperatingSystem ? "x64" : "x86");
		}

		private static string GetWindowsName()
		{
			if (!OperatingSystem.IsWindows())
			{
				return UNKNOWN_WINDOWS_NAME;
			}
			Version version = Environment.OSVersion.Version;
			if (version.Major == 10)
			{
				// Windows 11 still reports 10.0, from build 22000 on.
				return version.Build >= 22000 ? "Windows 11" : "Windows 10";
			}
			// Under major 6, only minors 1, 2 and 3 have names; 6.0 and any other minor fall
			// through to Unknown.
			if (version.Major == 6)
			{
				switch (version.Minor)
				{
					case 1: return "Windows 7";
					case 2: return "Windows 8";
					case 3: return "Windows 8.1";
				}
			}
			return UNKNOWN_WINDOWS_NAME;
		}
    }
}
