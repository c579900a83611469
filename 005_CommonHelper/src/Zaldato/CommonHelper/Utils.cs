using System;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;

namespace Zaldato.CommonHelper
{
    public static class Utils
    {
        private const string RandomChars = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";

        /// <summary>
        /// A group chat's buid is its gid followed by this separator, e.g. gid "g1" gives "g1;".
        /// A group member's id carries text after it, e.g. "abc;zaldato".
        /// </summary>
        private const char GroupSeparator = ';';

        /// <summary>
        /// The UI thread's context; the program sets it on its UI thread at start. While it is null
        /// (no UI, as in the core alone), InvokeOnUI and BeginInvokeOnUI run the action inline.
        /// </summary>
        public static SynchronizationContext UIContext { get; set; }

        /// <summary>
        /// Runs action on the UI thread and waits for it; inline when already there or without UI.
        /// </summary>
        public static void InvokeOnUI(Action action)
        {
            var context = UIContext;
            if (context == null || context == SynchronizationContext.Current)
            {
                action();
                return;
            }
            context.Send(_ => action(), null);
        }

        /// <summary>
        /// Queues action on the UI thread and returns at once; inline without UI.
        /// </summary>
        public static void BeginInvokeOnUI(Action action)
        {
            var context = UIContext;
            if (context == null)
            {
                action();
                return;
            }
            context.Post(_ => action(), null);
        }

        /// <summary>
        /// Runs action on the UI thread after the given milliseconds, without blocking the caller.
        /// </summary>
        public static void DelayExecute(int milliseconds, Action action)
        {
            Task.Delay(milliseconds).ContinueWith(_ => BeginInvokeOnUI(action));
        }

        public static string GetRandomString(int length)
        {
            return RandomNumberGenerator.GetString(RandomChars, length);
        }

        public static bool IsGroupBuid(string buid)
        {
            return !string.IsNullOrEmpty(buid) && buid[buid.Length - 1] == GroupSeparator;
        }

        public static bool IsGroupMemberBuid(string buid)
        {
            return buid != null && buid.IndexOf(GroupSeparator) >= 0 && !IsGroupBuid(buid);
        }

        /// <summary>
        /// The gid of a group buid ("g1;" gives "g1"); any other id is returned as it is.
        /// </summary>
        public static string GetGid(string buid)
        {
            return IsGroupBuid(buid) ? buid.Substring(0, buid.Length - 1) : buid;
        }

        /// <summary>
        /// A group's stream is the group id; a 1:1 stream joins both ids in ordinal order, so both
        /// sides of a chat get the same id.
        /// </summary>
        public static string GenerateStreamId(string uid, string buid, bool isGroup)
        {
            if (isGroup)
                return GetGid(buid);
            return string.CompareOrdinal(uid, buid) <= 0 ? uid + "_" + buid : buid + "_" + uid;
        }

        public static void Assert(bool condition, string message)
        {
            if (!condition)
                throw new InvalidOperationException(message);
        }

        public static void OpenUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
                return;
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }

        public static string GetAppStartUpPath()
        {
            return AppContext.BaseDirectory;
        }

        /// <summary>
        /// True when a window of this process has the foreground; false where there is no Windows
        /// desktop.
        /// </summary>
        public static bool GetIsActive()
        {
            if (!OperatingSystem.IsWindows())
                return false;
            uint processId;
            GetWindowThreadProcessId(GetForegroundWindow(), out processId);
            return processId == (uint)Environment.ProcessId;
        }

        /// <summary>
        /// The type of the connected interface (one that is up and has a gateway): "wifi", or the
        /// lower-case interface type such as "ethernet"; "none" without a connection.
        /// </summary>
        public static string CurrentNetworkType()
        {
            var nic = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n =>
                n.OperationalStatus == OperationalStatus.Up
                && n.NetworkInterfaceType != NetworkInterfaceType.Loopback
                && n.NetworkInterfaceType != NetworkInterfaceType.Tunnel
                && n.GetIPProperties().GatewayAddresses.Count > 0);
            if (nic == null)
                return "none";
            if (nic.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
                return "wifi";
            return nic.NetworkInterfaceType.ToString().ToLowerInvariant();
        }

        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint processId);
    }
}
