/*
 * User control with a button that opens and closes a popup. Its label and popup text are held in
 * ButtonText and PopupText, dependency properties that default to an empty string so they can be
 * set from XAML or bound.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zaldato.Dispatcher.CommonUserControls
{
    /// <summary>
    /// PopupButton.xaml 的交互逻辑
    /// </summary>
    public partial class PopupButton : UserControl
    {
        public PopupButton()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty buttonTextProperty = DependencyProperty.Register("ButtonText", typeof(string), typeof(PopupButton), new FrameworkPropertyMetadata(string.Empty));
        public static readonly DependencyProperty popupTextProperty = DependencyProperty.Register("PopupText", typeof(string), typeof(PopupButton), new FrameworkPropertyMetadata(string.Empty));

        private void ShowPopupClick(object sender, RoutedEventArgs e)
        {
            // Each click flips IsOpen, so a second click closes what the first one opened.
            this.popup.IsOpen = !this.popup.IsOpen;
        }

        public string ButtonText
        {
            get { return this.GetValue(PopupButton.buttonTextProperty).ToString(); }
            set { this.SetValue(PopupButton.buttonTextProperty, value); }
        }

        public string PopupText
        {
            get { return this.GetValue(PopupButton.popupTextProperty).ToString(); }
            set { this.SetValue(PopupButton.popupTextProperty, value); }
        }
    }
}
