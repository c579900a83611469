/*
 * Converts between physical pixels and device-independent units using the whole-screen DPI
 * reported by GDI. Every conversion queries the DPI again, so a display setting change shows up on
 * the next call.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace Zaldato.CommonHelper.Extension
{
    /// <summary>
    /// windows缩放bug扩展方法
    /// 只有windows需要，linux不需要
    /// </summary>
    public static class DpiHelper
    {

        #region .NET类库实现方法
        [DllImport("user32.dll")]
        private static extern IntPtr GetDC(IntPtr hwnd);
        [DllImport("gdi32.dll")]
        private static extern int GetDeviceCaps(IntPtr hdc, int nIndex);//用于定义各种设备能力
        [DllImport("user32.dll")]
        private static extern int ReleaseDC(IntPtr hwnd, IntPtr hdc);//用于释放系统中的内存
        private const int LOGPIXELSX = 88;//用于描述显示设备每逻辑英寸的像素数。（X轴方向）
        private const int LOGPIXELSY = 90; //用于描述显示设备每逻辑英寸的像素数（Y轴方向）  

        /// <summary>
        /// Reads LOGPIXELSX from the screen device context and divides by 96, the DPI at 100%
        /// scaling; e.g. 144 DPI gives 1.5. The DC is released right after the read.
        /// </summary>
        public static double GetDpiScale()
        {
            IntPtr hdc = GetDC(IntPtr.Zero);
            int DpiX = GetDeviceCaps(hdc, LOGPIXELSX);
            ReleaseDC(IntPtr.Zero, hdc);
            return DpiX / 96.0;
        }
        #endregion

        #region 方法变量化
        /// <summary>
        /// 逻辑坐标系-->物理坐标系
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static double LogicalToPhysical(double val)
        {
            var ratio = GetDpiScale();
            return val * ratio;
        }

        /// <summary>
        /// 物理坐标系-->逻辑坐标系
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static double PhysicalToLogical(double val)
        {
            var ratio = GetDpiScale();
            return val / ratio;
        }

        /// <summary>
        /// 物理坐标系-->逻辑坐标系
        /// </summary>
        /// <param name="physicalPoint"></param>
        /// <returns></returns>
        public static Point PhysicalToLogical(Point physicalPoint)
        {
            // The X-axis scale is applied to both coordinates; e.g. (1920, 1080) at a scale of 1.5
            // becomes (1280, 720).
            var ratio = GetDpiScale();
            return new Point(physicalPoint.X / ratio, physicalPoint.Y / ratio);
        }
        #endregion
    }
}
