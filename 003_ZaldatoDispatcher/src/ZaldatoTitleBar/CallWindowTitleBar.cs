/*
 * Replaces the title bar's maximize action with a toggle that resizes the window to fill its
 * screen while keeping the width-to-height ratio AutoRateWH, then puts the saved bounds back on
 * the next click. The two branches share _rawRect and the saved minimum sizes: maximizing captures
 * them before resizing and restoring reads them, so IsMax must alternate for the pair to stay
 * consistent. SetRestoreWindowPlacement lets other code seed that saved state. IsMaxChanged fires
 * after every toggle.
 */
using Zaldato.CommonHelper;
using Zaldato.CommonHelper.Extension;
using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Interop;
using Control = WPFUI.Controls.TitleBar;

namespace Zaldato.Dispatcher.ZaldatoTitleBar
{
    public class CallWindowTitleBar : FreeTitleBar
    {
        /// <summary>
        /// Width divided by height used when maximizing. Left at 0.0, the new width collapses to
        /// just the horizontal padding, so it must be set positive before maximizing.
        /// </summary>
        public static readonly DependencyProperty AutoRateWHProperty =
              DependencyProperty.Register("AutoRateWH", typeof(double), typeof(CallWindowTitleBar), new PropertyMetadata(0.0));
        public double AutoRateWH
        {
            get { return (double)GetValue(AutoRateWHProperty); }
            set { SetValue(AutoRateWHProperty, value); }
        }

        public static readonly DependencyProperty IsMaxProperty =
       DependencyProperty.Register("IsMax", typeof(bool), typeof(CallWindowTitleBar), new PropertyMetadata(false));//IsMax
        public bool IsMax
        {
            get { return (bool)GetValue(IsMaxProperty); }
            set { SetValue(IsMaxProperty, value); }
        }
        public event EventHandler IsMaxChanged;
        /// <summary>
        /// Window bounds in physical pixels, captured before maximizing. A zero width or height
        /// means no placement is saved.
        /// </summary>
        private Rect _rawRect;//还原时
        private double _rawMinWidth;
        private double _rawMinHeight;

        /// <summary>
        /// Turns off the base class's MaxHeight cap on maximize, since this bar sizes the window
        /// itself.
        /// </summary>
        protected override bool IsAjustWindowMaxHeight { get; } = false;
        public bool HasRestoreWindowPlacement => _rawRect.Width > 0 && _rawRect.Height > 0;
        public Rect RestoreWindowPlacement => _rawRect;
        /// <summary>
        /// The restore branch uses these values as-is: rawRect must be in physical pixels like the
        /// captured one, and the minimum sizes in logical units.
        /// </summary>
        public void SetRestoreWindowPlacement(Rect rawRect, double minWidth, double minHeight)
        {
            _rawRect = rawRect;
            _rawMinWidth = minWidth;
            _rawMinHeight = minHeight;
        }
        public CallWindowTitleBar()
        {
            MaximizeActionOverride = (s, e) =>
            {
                WindowInteropHelper winobj = new WindowInteropHelper(e);
                var windowHandle = winobj.Handle;

                // The branch is chosen by IsMax, not by WindowState, because the window is only
                // resized and never put into the Maximized state.
                if (!IsMax)
                {
                    _rawMinWidth = e.MinWidth;
                    _rawMinHeight = e.MinHeight;

                    var rawWidth = e.Width.ToPhysical();
                    var rawHeight = e.Height.ToPhysical();
                    var rawLeft = e.Left.ToPhysical();
                    var rawTop = e.Top.ToPhysical();
                    var rawPaddingLeft = e.Padding.Left.ToPhysical();
                    var rawPaddingRight = e.Padding.Right.ToPhysical();
                    var rawPaddingTop = e.Padding.Top.ToPhysical();
                    var rawPaddingBottom = e.Padding.Bottom.ToPhysical();

                    // Uses the screen that currently holds the window, so maximizing follows the
                    // window across monitors.
                    var screen = Screen.FromHandle(new WindowInteropHelper(e).Handle);
                    var workingRawRect = screen.GetRawRect();

                    var screenLeft = workingRawRect.X;
                    var screenTop = workingRawRect.Y;
                    var screenWidth = workingRawRect.Width;
                    var screenHeight = workingRawRect.Height;

                    _rawRect = new Rect(rawLeft, rawTop, rawWidth, rawHeight);

                    // Height fills the screen, with padding added back so the padded content area
                    // matches it. With a 1920x1080 screen, padding of 10 on every side and
                    // AutoRateWH 1.6, height is 1100 and width is 1080*1.6+20 = 1748, so the 1728
                    // content width fits.
                    var newHeight = screenHeight + rawPaddingBottom + rawPaddingTop;
                    var newWidth = (newHeight - rawPaddingBottom - rawPaddingTop) * AutoRateWH + rawPaddingLeft + rawPaddingRight;
                    // If the ratio makes the content wider than the screen, width is pinned to the
                    // screen and height is recomputed. With AutoRateWH 2.0 the content would be
                    // 2160 > 1920, so width becomes 1940 and height 1920/2+20 = 980.
                    if (newWidth - rawPaddingRight - rawPaddingLeft > screenWidth)
                    {
                        newWidth = screenWidth + rawPaddingLeft + rawPaddingRight;
                        newHeight = (newWidth - rawPaddingLeft - rawPaddingRight) / AutoRateWH + rawPaddingTop + rawPaddingBottom;
                    }
                    // Centres the content area on the screen, shifting left and up by the padding
                    // so the padding lies outside it. SWP_NOZORDER keeps the stacking order.
                    NativeMethods.SetWindowPos(windowHandle, IntPtr.Zero, (int)(screenLeft + (screenWidth - (newWidth - rawPaddingLeft - rawPaddingRight)) / 2 - rawPaddingLeft), (int)(screenTop + (screenHeight - (newHeight - rawPaddingTop - rawPaddingBottom)) / 2 - rawPaddingTop), (int)newWidth, (int)newHeight, (uint)SwpFlags.SWP_NOZORDER);

                    // Minimums are raised to the new size, converted back to logical units, so the
                    // window cannot be shrunk while in this state.
                    e.MinWidth = newWidth.ToLogical();
                    e.MinHeight = newHeight.ToLogical();
                    IsMax = true;
                }
                else
                {
                    // Minimums are put back before moving, otherwise the enlarged minimums would
                    // block the smaller saved size.
                    e.MinHeight = _rawMinHeight;
                    e.MinWidth = _rawMinWidth;
                    NativeMethods.SetWindowPos(windowHandle, IntPtr.Zero, (int)(_rawRect.Left), (int)(_rawRect.Top), (int)_rawRect.Width, (int)_rawRect.Height, (uint)SwpFlags.SWP_NOZORDER);
                    IsMax = false;
                }
                IsMaxChanged?.Invoke(this, EventArgs.Empty);
            };
        }

        /// <summary>
        /// IsMaximized is the base control's flag, separate from IsMax. While it is set, moves are
        /// marked handled so later handlers that skip handled events ignore them; the base override
        /// still runs.
        /// </summary>
        protected override void OnPreviewMouseMove(System.Windows.Input.MouseEventArgs e)
        {
            if (IsMaximized)
            {
                e.Handled = true;
            }
            base.OnPreviewMouseMove(e);
        }
    }
}
