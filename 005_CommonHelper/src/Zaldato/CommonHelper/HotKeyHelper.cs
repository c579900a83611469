/*
 * Registers global hotkeys through user32 against a shared window handle, which must be stored in
 * MainWindowHandle before the wrapper is called.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;

namespace Zaldato.CommonHelper
{
    public class HotKeyHelper
    {
        public static IntPtr MainWindowHandle;
        /// <summary>  
        /// 注册热键  
        /// </summary>  
        /// <param name="hWnd">窗口句柄</param>  
        /// <param name="id">热键ID</param>  
        /// <param name="fsModifiers">组合键</param>  
        /// <param name="vk">热键</param>  
        /// <returns></returns>  
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool RegisterHotKey(IntPtr hWnd, int id, ModifierKeys fsModifiers, Keys vk);

        /// <summary>  
        /// 注销热键  
        /// </summary>  
        /// <param name="hWnd">窗口句柄</param>  
        /// <param name="id">热键ID</param>  
        /// <returns></returns>  
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        /// <summary>
        /// The enum value becomes the hotkey id, e.g. Minimize registers as 101, and
        /// UnregisterHotKey needs that same id; the bool result of the call is not returned.
        /// </summary>
        public static void RegisterHotKey(HotkeySendName name, System.Windows.Input.ModifierKeys modifierKey, System.Windows.Forms.Keys key)
        {
            RegisterHotKey(MainWindowHandle, (int)name, modifierKey, key);
        }

    }
}
