/*
 * Overrides the maximize action to cap the window's MaxHeight, then toggles between Normal and
 * Maximized while mirroring the new state into IsMaximized.
 */
using System.Windows;
using Control = WPFUI.Controls.TitleBar;

namespace Zaldato.Dispatcher.ZaldatoTitleBar
{
    public class MaxTitleBar:Control
    {
        public MaxTitleBar()
        {
            MaximizeActionOverride = (s, e) =>
            {
                // Estimates the taskbar height as screen height minus full-screen client height
                // minus caption height: 1080 - 1017 - 23 = 40 gives a MaxHeight of 1040.
                var task_height = SystemParameters.PrimaryScreenHeight - SystemParameters.FullPrimaryScreenHeight - SystemParameters.WindowCaptionHeight; 
                e.MaxHeight= SystemParameters.PrimaryScreenHeight-task_height;
                if (e.WindowState == WindowState.Normal)
                {
                    s.SetValue(IsMaximizedProperty, true);
                    e.WindowState = WindowState.Maximized;
                }
                else
                {
                    s.SetValue(IsMaximizedProperty, false);
                    e.WindowState = WindowState.Normal;
                }
            };
        }
     
    }
}
