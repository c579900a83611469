using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace Zaldato.CommonHelper
{
    public static class Win32Helper
    {
        [DllImport("user32.dll")]
        private static extern IntPtr SetFocus(IntPtr hWnd);

        /// <summary>
        /// Gives keyboard focus to the native window that hosts element (a popup has its own), so
        /// typing reaches it.
        /// </summary>
        public static void SetFocus(UIElement element)
        {
            var source = element == null ? null : PresentationSource.FromVisual(element) as HwndSource;
            if (source != null)
                SetFocus(source.Handle);
        }
    }

    public static class NativeMethods
    {
        public enum Set_Window_Pos_Flags : uint
        {
            SWP_NOZORDER = 0x0004
        }

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint uFlags);
    }

    /// <summary>
    /// SetWindowPos flags, as the call-window title bar names them.
    /// </summary>
    public enum SwpFlags : uint
    {
        SWP_NOZORDER = 0x0004
    }
}
