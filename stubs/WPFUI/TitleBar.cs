// Stand-in for WPF-UI's TitleBar (the WPF-UI package, which no registry here serves): a plain
// title bar with minimize, maximize and close buttons acting on the window that holds it, and
// dragging (double click maximizes), with the members its subclasses use.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace WPFUI.Controls
{
    [TemplatePart(Name = "PART_Minimize", Type = typeof(ButtonBase))]
    [TemplatePart(Name = "PART_Maximize", Type = typeof(ButtonBase))]
    [TemplatePart(Name = "PART_Close", Type = typeof(ButtonBase))]
    public class TitleBar : Control
    {
        public static readonly DependencyProperty IsMaximizedProperty =
            DependencyProperty.Register("IsMaximized", typeof(bool), typeof(TitleBar), new PropertyMetadata(false));

        static TitleBar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TitleBar), new FrameworkPropertyMetadata(typeof(TitleBar)));
        }

        public bool IsMaximized => (bool)GetValue(IsMaximizedProperty);

        /// <summary>
        /// When set, maximize calls this (the bar and its window) instead of toggling the window's
        /// state.
        /// </summary>
        public Action<TitleBar, Window> MaximizeActionOverride { get; set; }

        /// <summary>Raised on each maximize click, before the maximize itself.</summary>
        public event RoutedEventHandler MaximizeClicked;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            Hook("PART_Minimize", () => Owner.WindowState = WindowState.Minimized);
            Hook("PART_Maximize", Maximize);
            Hook("PART_Close", () => Owner.Close());
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (Owner == null)
            {
                return;
            }
            if (e.ClickCount == 2)
            {
                Maximize();
            }
            else if (e.ButtonState == MouseButtonState.Pressed)
            {
                Owner.DragMove();
            }
        }

        private Window Owner => Window.GetWindow(this);

        private void Hook(string part, Action action)
        {
            if (GetTemplateChild(part) is ButtonBase button)
            {
                button.Click += (s, e) =>
                {
                    if (Owner != null)
                    {
                        action();
                    }
                };
            }
        }

        private void Maximize()
        {
            var window = Owner;
            MaximizeClicked?.Invoke(this, new RoutedEventArgs());
            if (MaximizeActionOverride != null)
            {
                MaximizeActionOverride(this, window);
                return;
            }
            window.WindowState = window.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
            SetValue(IsMaximizedProperty, window.WindowState == WindowState.Maximized);
        }
    }
}
