using System.Windows;
using System.Windows.Forms;

namespace Zaldato.CommonHelper.Extension
{
    /// <summary>
    /// dpi扩展类
    /// 1. screen的值是系统真实输出的值（v实际可用大小）
    /// 2. WPF的值是逻辑大小
    /// 3. 解码二维码的值是真实实际可用大小
    /// </summary>
    public static class DpiExtension
    {
        /// <summary>
        /// 获取当前屏幕的逻辑坐标
        /// </summary>
        /// <returns></returns>
        public static Rect GetLogicalRect(this Screen screen)
        {
            //bounds跟WorkArea的区别:
            //bounds是真实分辨率大小
            //WorkArea是工作分界
            double x = DpiHelper.PhysicalToLogical(screen.WorkingArea.X);
            // X, Y, width and height are all converted to logical units.
            double y = DpiHelper.PhysicalToLogical(screen.WorkingArea.Y);
            // Uses the primary-DC DPI, not this screen's own DPI, so on mixed-DPI monitors the
            // size is scaled with the main display's factor.
            double w = DpiHelper.PhysicalToLogical(screen.WorkingArea.Width);
            double h = DpiHelper.PhysicalToLogical(screen.WorkingArea.Height);
            return new Rect(x, y, w, h);
        }

        /// <summary>
        /// 获取当前屏幕的真实坐标
        /// </summary>
        /// <returns></returns>
        public static Rect GetRawRect(this Screen screen)
        {
            // All values are physical pixels from the working area, which excludes the taskbar.
            int x = screen.WorkingArea.X;
            int y = screen.WorkingArea.Y;
            int w = screen.WorkingArea.Width;
            int h = screen.WorkingArea.Height;
            return new Rect(x, y, w, h);
        }

        /// <summary>
        /// (dpi)设备独立像素坐标系-->物理坐标系(像素)
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static double ToPhysical(this double val)
        {
            // The DPI is queried on every call; there is no caching.
            return DpiHelper.LogicalToPhysical(val);
        }

        /// <summary>
        /// 物理坐标系(像素)-->(dpi)设备独立像素坐标系
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static double ToLogical(this double val)
        {
            return DpiHelper.PhysicalToLogical(val);
        }
    }
}
