/*
 * Extends the WPF UI title bar with bindable flags, brushes and commands for minimize, close and
 * an always-on-top toggle. Each command acts on whatever Window contains the bar. The constructor
 * installs the three commands and a MaximizeClicked handler that caps the parent window's
 * MaxHeight, unless a subclass turns IsAjustWindowMaxHeight off. ParentWindow is looked up on
 * every use, so the commands only work once the bar sits inside a window.
 */
using Zaldato.Dispatcher.Command;
using Zaldato.CommonLog;
using System;
using System.Windows;
using Control = WPFUI.Controls.TitleBar;

namespace Zaldato.Dispatcher.ZaldatoTitleBar
{
   public  class FreeTitleBar : Control
    {
        public bool ShowMinimize
        {
            get { return (bool)GetValue(ShowMinimizeProperty); }
            set { SetValue(ShowMinimizeProperty, value); }
        }
        public System.Windows.Media.Brush MinimizeForeground
        {
            get { return (System.Windows.Media.Brush)GetValue(MinimizeForegroundProperty); }
            set { SetValue(MinimizeForegroundProperty, value); }
        }
        public System.Windows.Media.Brush CloseForeground
        {
            get { return (System.Windows.Media.Brush)GetValue(CloseForegroundProperty); }
            set { SetValue(CloseForegroundProperty, value); }
        }

        /// <summary>
        /// ShowTopMost is a separate flag from IsTopMost. IsTopMost records the current on-top
        /// state that TopMostCommand flips.
        /// </summary>
        public bool ShowTopMost
        {
            get { return (bool)GetValue(ShowTopMostProperty); }
            set { SetValue(ShowTopMostProperty, value); }
        }

        public bool IsTopMost
        {
            get { return (bool)GetValue(IsTopMostProperty); }
            set { SetValue(IsTopMostProperty, value); }
        }

        public bool ShowMaximize
        {
            get { return (bool)GetValue(ShowMaximizeProperty); }
            set { SetValue(ShowMaximizeProperty, value); }
        }

        /// <summary>
        /// Set in the constructor, but a binding or setter can later replace the command.
        /// </summary>
        public System.Windows.Input.ICommand MinimizeWindowCommand
        {
            get { return (System.Windows.Input.ICommand)GetValue(MinimizeWindowCommandProperty); }
            set { SetValue(MinimizeWindowCommandProperty, value); }
        }

        public System.Windows.Input.ICommand CloseWindowCommand
        {
            get { return (System.Windows.Input.ICommand)GetValue(CloseWindowCommandProperty); }
            set { SetValue(CloseWindowCommandProperty, value); }
        }

        public System.Windows.Input.ICommand TopMostCommand
        {
            get { return (System.Windows.Input.ICommand)GetValue(TopMostCommandProperty); }
            set { SetValue(TopMostCommandProperty, value); }
        }

        public static readonly DependencyProperty ShowMinimizeProperty =
         DependencyProperty.Register("ShowMinimize", typeof(bool), typeof(FreeTitleBar), new PropertyMetadata(false, new PropertyChangedCallback((d, e) =>
         {
             var title = (FreeTitleBar)d;
         })));
        public static readonly DependencyProperty MinimizeForegroundProperty =
       DependencyProperty.Register("MinimizeForeground", typeof(System.Windows.Media.Brush), typeof(FreeTitleBar), new PropertyMetadata(null, new PropertyChangedCallback((d, e) =>
       {
           var title = (FreeTitleBar)d;
       })));
        public static readonly DependencyProperty CloseForegroundProperty =
        DependencyProperty.Register("CloseForeground", typeof(System.Windows.Media.Brush), typeof(FreeTitleBar), new PropertyMetadata(null, new PropertyChangedCallback((d, e) =>
        {
            var title = (FreeTitleBar)d;
        })));
        public static readonly DependencyProperty ShowTopMostProperty =
     DependencyProperty.Register("ShowTopMost", typeof(bool), typeof(FreeTitleBar), new PropertyMetadata(false, new PropertyChangedCallback((d, e) =>
     {
         var title = (FreeTitleBar)d;
     })));
        public static readonly DependencyProperty IsTopMostProperty =
    DependencyProperty.Register("IsTopMost", typeof(bool), typeof(FreeTitleBar), new PropertyMetadata(false, new PropertyChangedCallback((d, e) =>
    {
        var title = (FreeTitleBar)d;
    })));
        /// <summary>
        /// ShowMaximize is the only visibility flag that defaults to true; the others default to
        /// false.
        /// </summary>
        public static readonly DependencyProperty ShowMaximizeProperty =
     DependencyProperty.Register("ShowMaximize", typeof(bool), typeof(FreeTitleBar), new PropertyMetadata(true));

        public static readonly DependencyProperty MinimizeWindowCommandProperty =
     DependencyProperty.Register("MinimizeWindowCommand", typeof(System.Windows.Input.ICommand), typeof(FreeTitleBar), new PropertyMetadata(null, new PropertyChangedCallback((d, e) =>
     {
         var title = (FreeTitleBar)d;
     })));

        public static readonly DependencyProperty CloseWindowCommandProperty =
      DependencyProperty.Register("CloseWindowCommand", typeof(System.Windows.Input.ICommand), typeof(FreeTitleBar), new PropertyMetadata(null, new PropertyChangedCallback((d, e) =>
      {
          var title = (FreeTitleBar)d;
      })));//CloseWindowCommand

        public static readonly DependencyProperty TopMostCommandProperty =
     DependencyProperty.Register("TopMostCommand", typeof(System.Windows.Input.ICommand), typeof(FreeTitleBar), new PropertyMetadata(null, new PropertyChangedCallback((d, e) =>
     {
         var title = (FreeTitleBar)d;
     })));//TopMostCommand


        /// <summary>
        /// Resolved on each access rather than cached. Window.GetWindow yields null until the bar
        /// is placed in a window.
        /// </summary>
        private Window ParentWindow => Window.GetWindow(this);

        /// <summary>
        /// Subclasses that size the window themselves override this to false to skip the MaxHeight
        /// cap.
        /// </summary>
        protected virtual bool IsAjustWindowMaxHeight { get; } = true;
        public FreeTitleBar()
        {
            MaximizeClicked += (s, e) =>
            {
                if (IsAjustWindowMaxHeight)
                {
                    // Caps height at the maximized primary-screen height less 16, taken as the
                    // window border, so 1050 becomes 1034. It uses the primary screen even when
                    // the window is on another monitor.
                    var fullScreenHeight = SystemParameters.MaximizedPrimaryScreenHeight - 16; //边框
                    ParentWindow.MaxHeight = fullScreenHeight;
                }
            };
            MinimizeWindowCommand = new VMCommand((obj) =>
            {
                ParentWindow.WindowState = WindowState.Minimized;
            });
            CloseWindowCommand = new VMCommand((obj) =>
            {
                // Any exception from closing, including one from a missing parent window, is
                // logged and swallowed rather than propagated.
                try
                {
                    ParentWindow.Close();
                }
                catch (Exception ex)
                {
                    LogHelper.Error("CloseWindowCommand error:", ex);
                }
            });
            TopMostCommand = new VMCommand((obj) =>
            {
                // Flips IsTopMost and writes the same value to the window's Topmost in one chained
                // assignment, keeping the two in step: false becomes true on both.
                ParentWindow.Topmost = IsTopMost = !IsTopMost;
            });
            // Sets the initial on-top state explicitly, matching the registered false default.
            IsTopMost = false;
        }
    }
}
