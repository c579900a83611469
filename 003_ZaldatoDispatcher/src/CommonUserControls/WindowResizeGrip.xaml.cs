/*
 * Lets Thumb children, told apart by their Uid, resize the window that hosts this control. On
 * Loaded the control finds that window, stores it in _winTarget and raises itself over its grid
 * siblings; the drag handlers read _winTarget without a null check, so they rely on that having
 * happened. Each DragDelta goes to one of two paths chosen by
 * ABSettingData.ZaldatoAVWindowV2Enable: the first adds drag deltas to the WPF size and position,
 * and the second follows the cursor's screen position and applies the result through SetWindowPos.
 * Both paths keep the minimum size, an optional width-to-height ratio in AutoRateWH and screen
 * limits, and both let the window's Padding extend past the screen edge.
 */
using Zaldato.CommonHelper;
using Zaldato.CommonHelper.Extension;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;

namespace Zaldato.Dispatcher.CommonUserControls
{
    /// <summary>
    /// WindowResizeGrip.xaml 的交互逻辑
    /// </summary>
    public partial class WindowResizeGrip : ContentControl
    {
        /// <summary>
        /// Width divided by height to keep while resizing; 0 turns the ratio off, and a new value
        /// takes effect from the next drag delta.
        /// </summary>
        public static readonly DependencyProperty AutoRateWHProperty = DependencyProperty.Register(
           nameof(AutoRateWH),
           typeof(double),
           typeof(WindowResizeGrip),
           new PropertyMetadata(0.0,
               (d, e) =>
               {
                   var control = (WindowResizeGrip)d;
               }));

        public double AutoRateWH
        {
            get { return (double)GetValue(AutoRateWHProperty); }
            set { SetValue(AutoRateWHProperty, value); }
        }

        /// <summary>
        /// Read only by the second resize path: when true, the cursor marks the visible edge inside
        /// Padding instead of the outer window edge, and the ratio applies to the area inside
        /// Padding.
        /// </summary>
        public static readonly DependencyProperty IgnoreShadowsProperty = DependencyProperty.Register(
           nameof(IgnoreShadows),
           typeof(bool),
           typeof(WindowResizeGrip),
           new PropertyMetadata(false,
               (d, e) =>
               {
                   var control = (WindowResizeGrip)d;
               }));

        public bool IgnoreShadows
        {
            get { return (bool)GetValue(IgnoreShadowsProperty); }
            set { SetValue(IgnoreShadowsProperty, value); }
        }

        private Window _winTarget = null;
        public WindowResizeGrip()
        {
            InitializeComponent();
            this.Loaded += WindowResizeGrip_Loaded;
        }

        void WindowResizeGrip_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler stays subscribed until a window is found, so a control loaded before it
            // is in a window tries again on its next Loaded.
            _winTarget = Window.GetWindow(this);
            if (null != _winTarget)
            {
                // A high z-index and spans of 99 rows and columns put the grip over every sibling
                // in a grid of up to that size.
                Panel.SetZIndex(this, 9999);
                Grid.SetColumnSpan(this, 99);
                Grid.SetRowSpan(this, 99);
                this.Loaded -= WindowResizeGrip_Loaded;
            }
        }

        private void Size_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (ABSettingData.ZaldatoAVWindowV2Enable)
            {
                HandleSize_DragDeltaV2(e);
                return;
            }
            HandleSize_DragDelta(e);
        }

        /// <summary>
        /// Works in WPF units on the window's Width, Height, Left and Top by adding the Thumb's
        /// drag deltas.
        /// </summary>
        private void HandleSize_DragDelta(DragDeltaEventArgs e)
        {
            var thumb = e.Source as Thumb;
            // Resizing applies only in the Normal state, so a maximized or minimized window
            // ignores the drag.
            if (null != thumb && WindowState.Normal == _winTarget.WindowState)
            {
                var hAdd = e.HorizontalChange;
                var vAdd = e.VerticalChange;

                var newWidth = _winTarget.Width;
                var newHeight = _winTarget.Height;
                var newLeft = _winTarget.Left;
                var newTop = _winTarget.Top;
                switch (thumb.Uid)
                {
                    // Dragging a left or top edge moves that edge, so the position shifts by the
                    // delta and the size by its negative: a left drag of -10 turns Left 100 and
                    // Width 400 into 90 and 410.
                    case "Left":
                        newWidth += -hAdd;
                        newLeft -= -hAdd;
                        break;
                    case "Right":
                        newWidth += hAdd;
                        break;
                    case "Top":
                        newTop -= -vAdd;
                        newHeight += -vAdd;
                        break;
                    case "Bottom":
                        newHeight += vAdd;
                        break;
                    case "LeftTop":
                        newWidth += -hAdd;
                        newLeft -= -hAdd;
                        newTop -= -vAdd;
                        newHeight += -vAdd;
                        break;
                    case "LeftBottom":
                        newWidth += -hAdd;
                        newLeft -= -hAdd;
                        newHeight += vAdd;
                        break;
                    case "RightTop":
                        newWidth += hAdd;
                        newTop -= -vAdd;
                        newHeight += -vAdd;
                        break;
                    case "RightBottom":
                        newWidth += hAdd;
                        newHeight += vAdd;
                        break;
                }
                // Below the minimum the size is clamped, and Left or Top is reset to the window's
                // current value rather than derived from the clamped size.
                if (newWidth < _winTarget.MinWidth)
                {
                    newWidth = _winTarget.MinWidth;
                    newLeft = _winTarget.Left;
                }
                if (newHeight < _winTarget.MinHeight)
                {
                    newHeight = _winTarget.MinHeight;
                    newTop = _winTarget.Top;
                }

                // The ratio is width over height: side edges and corners derive height from width,
                // and top and bottom derive width from height; with 1.6, a width of 800 gives a
                // height of 500.
                if (AutoRateWH != 0)
                {
                    switch (thumb.Uid)
                    {
                        case "Left":
                        case "Right":
                            newHeight = (1 / AutoRateWH) * newWidth;
                            break;
                        case "Top":
                        case "Bottom":
                            newWidth = (AutoRateWH * newHeight);
                            break;
                        case "LeftTop":
                        case "LeftBottom":
                        case "RightTop":
                        case "RightBottom":
                            newHeight = (1 / AutoRateWH) * newWidth;
                            break;
                    }
                }

                // Screen.WorkingArea is in device pixels, and TransformFromDevice converts it to
                // WPF units, so at 150% scaling a 1920-pixel-wide area becomes 1280 units.
                var screen = System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(_winTarget).Handle);
                var workingArea = new Rect(screen.WorkingArea.X, screen.WorkingArea.Y, screen.WorkingArea.Width, screen.WorkingArea.Height);
                var source = PresentationSource.FromVisual(_winTarget);
                if (source != null && source.CompositionTarget != null)
                    workingArea = Rect.Transform(workingArea, source.CompositionTarget.TransformFromDevice);
                //下边限制
                if (newTop + newHeight - _winTarget.Padding.Bottom > (workingArea.Y + workingArea.Height))
                {
                    // The bottom may reach past the working area by Padding.Bottom, less a 2-unit
                    // gap; with a ratio set, the width is then recomputed from the trimmed height.
                    newHeight = workingArea.Y + workingArea.Height - newTop + _winTarget.Padding.Bottom - 2;
                    if (AutoRateWH != 0)
                        newWidth = AutoRateWH * newHeight;
                }
                //右边限制
                if (newLeft + newWidth - _winTarget.Padding.Right > workingArea.X + workingArea.Width)
                {
                    // The same rule applies to the right edge with Padding.Right, and the height
                    // is recomputed from the trimmed width.
                    newWidth = workingArea.X + workingArea.Width - newLeft + _winTarget.Padding.Right - 2;
                    if (AutoRateWH != 0)
                        newHeight = (1 / AutoRateWH) * newWidth;
                }
                //左边限制
                if (newLeft + _winTarget.Padding.Left < workingArea.X)
                {
                    // Past the left limit the dragged width is replaced by the current one, and
                    // Left is pinned to the area edge minus Padding.Left plus 2.
                    newWidth = _winTarget.Width;
                    if (AutoRateWH != 0)
                        newHeight = (1 / AutoRateWH) * newWidth;
                    newLeft = workingArea.X - _winTarget.Padding.Left + 2;
                }
                //上边限制
                if (newTop + _winTarget.Padding.Top < workingArea.Y)
                {
                    // The top limit mirrors the left one, pinning Top and keeping the current
                    // height.
                    newHeight = _winTarget.Height;
                    if (AutoRateWH != 0)
                        newWidth = AutoRateWH * newHeight;
                    newTop = workingArea.Y - _winTarget.Padding.Top + 2;
                }

                // The limits run bottom, right, left, then top, so a later one can replace the
                // size an earlier one chose; only the final values are written here.
                _winTarget.Width = newWidth;
                _winTarget.Height = newHeight;
                _winTarget.Left = newLeft;
                _winTarget.Top = newTop;
            }
        }

        private void HandleSize_DragDeltaV2(DragDeltaEventArgs e)
        {
            var thumb = e.Source as Thumb;
            if (null != thumb && WindowState.Normal == _winTarget.WindowState)
            {
                // The cursor position is converted to screen coordinates, so this path places
                // edges where the cursor is rather than adding deltas.
                var point = _winTarget.PointToScreen(System.Windows.Input.Mouse.GetPosition(_winTarget));

                // Size, position, Padding and minimums are all passed through ToPhysical before
                // being combined with the screen cursor point and the screen rectangle.
                double newWidth = _winTarget.Width.ToPhysical();
                double newHeight = _winTarget.Height.ToPhysical();
                double newLeft = _winTarget.Left.ToPhysical();
                double newTop = _winTarget.Top.ToPhysical();

                // The original right and bottom edges stay fixed while a left or top edge is
                // dragged.
                var oriRight = newLeft + newWidth;
                var oriBottom = newTop + newHeight;

                double leftPadding = _winTarget.Padding.Left.ToPhysical();
                double rightPadding = _winTarget.Padding.Right.ToPhysical();
                double topPadding = _winTarget.Padding.Top.ToPhysical();
                double bottomPadding = _winTarget.Padding.Bottom.ToPhysical();

                var minWidth = _winTarget.MinWidth.ToPhysical();
                var minHeight = _winTarget.MinHeight.ToPhysical();

                // Limits use the rectangle GetRawRect returns for the screen that holds the window
                // handle.
                var screen = System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(_winTarget).Handle).GetRawRect();
                double screenX = screen.X;
                double screenY = screen.Y;
                double screenWidth = screen.Width;
                double screenHeight = screen.Height;

                switch (thumb.Uid)
                {
                    case "Left":
                        // With IgnoreShadows the cursor marks the edge inside Padding, so the
                        // window edge sits leftPadding further out.
                        newLeft = IgnoreShadows ? point.X - leftPadding : point.X;
                        newWidth = oriRight - newLeft;

                        if (newWidth <= minWidth)
                        {
                            newWidth = minWidth;
                            newLeft = oriRight - newWidth;
                        }

                        // After the clamp this difference is minWidth up to rounding, so a left
                        // drag that reaches the minimum width leaves the handler without moving
                        // the window.
                        if (oriRight - newLeft <= minWidth)
                            return;
                        break;
                    case "Right":
                        // The width runs from the current left to the cursor: left 100, cursor 900
                        // and rightPadding 10 with IgnoreShadows give 810.
                        newWidth = IgnoreShadows ? point.X - newLeft + rightPadding : point.X - newLeft;

                        if (newWidth < minWidth)
                            newWidth = minWidth;
                        break;
                    case "Top":
                        // Top mirrors Left, anchored at oriBottom, but a clamped height still
                        // moves the window instead of returning.
                        newTop = IgnoreShadows ? point.Y - topPadding : point.Y;
                        newHeight = oriBottom - newTop;

                        if (newHeight < minHeight)
                        {
                            newHeight = minHeight;
                            newTop = oriBottom - newHeight;
                        }
                        break;
                    case "Bottom":
                        newHeight = IgnoreShadows ? point.Y - newTop + bottomPadding : point.Y - newTop;

                        if (newHeight < minHeight)
                            newHeight = minHeight;
                        break;
                    case "LeftTop":
                        newLeft = IgnoreShadows ? point.X - leftPadding : point.X;
                        newWidth = oriRight - newLeft;

                        if (newWidth <= minWidth)
                        {
                            newWidth = minWidth;
                            newLeft = oriRight - newWidth;
                        }

                        if (oriRight - newLeft <= minWidth)
                            return;

                        newTop = IgnoreShadows ? point.Y - topPadding : point.Y;
                        newHeight = oriBottom - newTop;

                        if (newHeight < minHeight)
                        {
                            newHeight = minHeight;
                            newTop = oriBottom - newHeight;
                        }
                        break;
                    case "LeftBottom":
                        newLeft = IgnoreShadows ? point.X - leftPadding : point.X;
                        newWidth = oriRight - newLeft;

                        if (newWidth <= minWidth)
                        {
                            newWidth = minWidth;
                            newLeft = oriRight - newWidth;
                        }

                        if (oriRight - newLeft <= minWidth)
                            return;

                        newHeight = IgnoreShadows ? point.Y - newTop + bottomPadding : point.Y - newTop;

                        if (newHeight < minHeight)
                            newHeight = minHeight;
                        break;
                    case "RightTop":
                        newWidth = IgnoreShadows ? point.X - newLeft + rightPadding : point.X - newLeft;

                        if (newWidth < minWidth)
                            newWidth = minWidth;

                        newTop = IgnoreShadows ? point.Y - topPadding : point.Y;
                        newHeight = oriBottom - newTop;

                        if (newHeight < minHeight)
                        {
                            newHeight = minHeight;
                            newTop = oriBottom - newHeight;
                        }
                        break;
                    case "RightBottom":
                        newWidth = IgnoreShadows ? point.X - newLeft + rightPadding : point.X - newLeft;

                        if (newWidth < minWidth)
                            newWidth = minWidth;

                        newHeight = IgnoreShadows ? point.Y - newTop + bottomPadding : point.Y - newTop;

                        if (newHeight < minHeight)
                            newHeight = minHeight;
                        break;
                }

                if (AutoRateWH != 0)
                {
                    switch (thumb.Uid)
                    {
                        case "Left":
                        case "Right":
                            // With IgnoreShadows the ratio applies inside Padding: ratio 2, width
                            // 820 and paddings of 10 give a content width of 800, a content height
                            // of 400 and a height of 420.
                            newHeight = IgnoreShadows ? 1 / AutoRateWH * (newWidth - leftPadding - rightPadding) + topPadding + bottomPadding : (1 / AutoRateWH) * newWidth;
                            break;
                        case "Top":
                        case "Bottom":
                            newWidth = IgnoreShadows ? (AutoRateWH * (newHeight - topPadding - bottomPadding)) + leftPadding + rightPadding : AutoRateWH * newHeight;
                            break;
                        case "LeftTop":
                        case "LeftBottom":
                        case "RightTop":
                        case "RightBottom":
                            newHeight = IgnoreShadows ? 1 / AutoRateWH * (newWidth - leftPadding - rightPadding) + topPadding + bottomPadding : (1 / AutoRateWH) * newWidth;
                            break;
                    }
                }

                //下边限制
                if (newTop + newHeight - bottomPadding > screenY + screenHeight)
                {
                    // Unlike the first path there is no 2-pixel gap: the bottom may pass the
                    // screen edge by exactly bottomPadding.
                    newHeight = screenY + screenHeight - newTop + bottomPadding;
                    if (AutoRateWH != 0)
                        newWidth = IgnoreShadows ? AutoRateWH * (screenY + screenHeight - newTop) + leftPadding + rightPadding : AutoRateWH * newHeight;
                }

                //右边限制
                if (newLeft + newWidth - rightPadding > screenX + screenWidth)
                {
                    // The right limit works the same way with rightPadding.
                    newWidth = screenX + screenWidth - newLeft + rightPadding;
                    if (AutoRateWH != 0)
                        newHeight = IgnoreShadows ? 1 / AutoRateWH * (screenX + screenWidth - newLeft) + topPadding + bottomPadding : (1 / AutoRateWH) * newWidth;
                }

                //左边限制
                if (newLeft + leftPadding < screenX)
                {
                    // Past the left limit, Left is pinned at screenX minus leftPadding and the
                    // width is recomputed so the right edge stays at oriRight.
                    newWidth = oriRight - (screenX - leftPadding);
                    if (AutoRateWH != 0)
                        newHeight = IgnoreShadows ? 1 / AutoRateWH * (newWidth - leftPadding - rightPadding) + topPadding + bottomPadding : (1 / AutoRateWH) * newWidth;
                    newLeft = screenX - leftPadding;
                }

                //上边限制
                if (newTop + topPadding < screenY)
                {
                    // The top limit pins Top and keeps the bottom edge at oriBottom.
                    newTop = screenY - topPadding;
                    newHeight = oriBottom - newTop;
                    if (AutoRateWH != 0)
                        newWidth = IgnoreShadows ? AutoRateWH * (newHeight - topPadding - bottomPadding) + leftPadding + rightPadding : AutoRateWH * newHeight;
                }

                // The values are rounded here because the int casts below would otherwise truncate
                // them.
                newWidth = Math.Round(newWidth);
                newHeight = Math.Round(newHeight);
                newLeft = Math.Round(newLeft);
                newTop = Math.Round(newTop);

                //左边变化时，按宽度重新计算左边位置
                if (AutoRateWH != 0)
                {
                    // Re-anchoring the left side keeps the right edge at oriRight after the ratio
                    // or rounding changed the width; for example, oriRight 1000.4 and width 600
                    // give Left 400.
                    switch (thumb.Uid)
                    {
                        case "Left":
                        case "LeftBottom":
                        case "LeftTop":
                            newLeft = Math.Round(oriRight - newWidth);
                            break;
                    }
                }

                // A single SetWindowPos call moves and resizes the window together; SWP_NOZORDER
                // keeps the stacking order, so the IntPtr.Zero insert-after handle is ignored.
                NativeMethods.SetWindowPos(new WindowInteropHelper(_winTarget).Handle,
                    IntPtr.Zero,
                    (int)newLeft,
                    (int)newTop,
                    (int)newWidth,
                    (int)newHeight,
                    (uint)NativeMethods.Set_Window_Pos_Flags.SWP_NOZORDER);
            }
        }
    }
}
