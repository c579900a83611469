/*
 * A popup that, on opening, passes its content to Win32Helper.SetFocus, finds the nearest Window
 * above it in the visual tree and caches it, and closes itself when that window stops being
 * visible. The handler is added on every open and removed on every close, so it stays subscribed
 * only while the popup is open.
 */
using Zaldato.CommonHelper;
using System;
using System.Windows;

namespace Zaldato.Dispatcher.Controls
{
    public class PopupEx : System.Windows.Controls.Primitives.Popup
    {
        private Window parentWin = null;
        public PopupEx()
        {
        }

        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);

            Win32Helper.SetFocus(this.Child);

            // The tree walk runs only until a window has been found; later opens reuse the cached
            // window.
            if (parentWin == null)
            {
                var p = System.Windows.Media.VisualTreeHelper.GetParent(this);
                // The loop stops at a Window, or at the top of the visual tree when the
                // popup has no hosting window.
                while (p != null && !(p is Window))
                {
                    p = System.Windows.Media.VisualTreeHelper.GetParent(p);
                }
                this.parentWin = p as Window;
            }
            if (parentWin != null)
            {
                parentWin.IsVisibleChanged += ParentWin_IsVisibleChanged;
            }
        }

        private void ParentWin_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // Setting IsOpen to false closes the popup, which runs OnClosed and unsubscribes this
            // handler.
            if ((bool)e.NewValue == false)
            {
                this.IsOpen = false;
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            // Pairs with the subscription in OnOpened; without it each reopen would add the
            // handler again.
            if (parentWin != null)
            {
                parentWin.IsVisibleChanged -= ParentWin_IsVisibleChanged;
            }
            base.OnClosed(e);
        }
    }
}
