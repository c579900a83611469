/*
 * Search input control that wraps an inner text box. It exposes label, text, digit filtering, max
 * length and read-only settings as dependency properties, and it re-raises the box's TextChanged.
 * FocusTextInput remembers the element that held focus and moves focus into the box; Escape later
 * clears the text and hands focus back to that element. When IconName is "SearchIcon", each
 * FocusTextInput call also reports a searchbox show event through ZalteLioManager.
 */
using Zaldato.ZalteLio;
using Zaldato.ZalteLio.Modules;
using Zaldato.CommonHelper;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Zaldato.Dispatcher.CommonUserControls
{
    /// <summary>
    /// Interaction logic for ZaldatoSearchBox.xaml
    /// </summary>
    public partial class ZaldatoSearchBox : UserControl
    {
        public ZaldatoSearchBox()
        {
            InitializeComponent();
        }

        #region public properties

        public string LabelText
        {
            get
            {
                // The default is string.Empty. The getter calls ToString on the stored value, so
                // it expects a non-null value.
                return GetValue(labelTextProperty).ToString();
            }
            set
            {
                SetValue(labelTextProperty, value);
            }
        }

        public string Text
        {
            get
            {
                return (string)GetValue(textProperty);
            }
            set
            {
                SetValue(textProperty, value);
            }
        }

        public bool DigitsOnly
        {
            get
            {
                return (bool)GetValue(digitsOnlyProperty);
            }
            set
            {
                SetValue(digitsOnlyProperty, value);
            }
        }

        public string IconName
        {
            get { return (string)GetValue(iconNameProperty); }
            set { SetValue(iconNameProperty, value); }
        }

        public int MaxLength
        {
            get { return (int)GetValue(maxLengthProperty); }
            set { SetValue(maxLengthProperty, value); }
        }

        public bool IsReadOnly
        {
            get { return (bool)GetValue(isReadOnlyProperty); }
            set { SetValue(isReadOnlyProperty, value); }
        }

        #endregion

        #region dependency objects

        public static readonly DependencyProperty labelTextProperty =
           DependencyProperty.Register
           ("LabelText", typeof(string), typeof(ZaldatoSearchBox),
           new FrameworkPropertyMetadata(string.Empty));

        /// <summary>
        /// Binds two-way by default, so a plain binding on Text writes user input back to the
        /// source.
        /// </summary>
        public static readonly DependencyProperty textProperty =
            DependencyProperty.Register
            ("Text", typeof(string), typeof(ZaldatoSearchBox),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty digitsOnlyProperty =
           DependencyProperty.Register("DigitsOnly", typeof(bool),
           typeof(ZaldatoSearchBox), new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty iconNameProperty =
          DependencyProperty.Register("IconName", typeof(string), typeof(ZaldatoSearchBox), new FrameworkPropertyMetadata(null, null));

        /// <summary>
        /// Defaults to int.MaxValue, which places no practical limit on length.
        /// </summary>
        public static readonly DependencyProperty maxLengthProperty =
         DependencyProperty.Register("MaxLength", typeof(int), typeof(ZaldatoSearchBox), new FrameworkPropertyMetadata(int.MaxValue));

        public static readonly DependencyProperty isReadOnlyProperty =
           DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(ZaldatoSearchBox), new FrameworkPropertyMetadata(false));

        #endregion

        public event TextChangedEventHandler TextChanged;

        /// <summary>
        /// Forwards the inner box's args, with this control as the sender.
        /// </summary>
        private void OnTextChanged(TextChangedEventArgs args)
        {
            TextChanged?.Invoke(this, args);
        }

        #region Focus related
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            OnTextChanged(e);
        }

        /// <summary>
        /// Set by FocusTextInput. It is cleared by any lost keyboard focus that reaches this
        /// control and again after Escape uses it, so Escape returns focus only once.
        /// </summary>
        private IInputElement previousFocused = null;

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            previousFocused = null;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Escape is handled even when the box is empty. Setting textBox.Text raises
            // TextChanged, and focus goes back only if an element captured by FocusTextInput is
            // still remembered.
            if (e.Key == Key.Escape)
            {
                e.Handled = true;
                textBox.Text = string.Empty;
                if (previousFocused != null)
                {
                    previousFocused.Focus();
                    previousFocused = null;
                }
            }

            if (DigitsOnly)
            {
                // Space is blocked here because WPF does not raise PreviewTextInput for the space
                // key, so the digit filter below would not see it.
                if (e.Key == Key.Space)
                {
                    e.Handled = true;
                }
            }

            base.OnPreviewKeyDown(e);
        }

        public void FocusTextInput()
        {
            // Reads the logical focus in the main window's focus scope, which may be null.
            previousFocused = FocusManager.GetFocusedElement(System.Windows.Application.Current.MainWindow);

            if (IconName == "SearchIcon")
            {
                var showModule = new MainWindowOpreationModule()
                {
                    Content = "",
                    ShowType = MainWindowOpreationModule.ShowTypeEnum.show,
                    ClickContent = MainWindowOpreationModule.ClickContentEnum.searchbox
                };
                ZalteLioManager.Instance.ReadyReport(showModule);
            }

            Action focusAction = () =>
            {
                textBox.Focus();
                if (textBox.Text != null)
                {
                    // The caret goes to the end, so typing continues the existing text.
                    textBox.CaretIndex = textBox.Text.Length;
                }
            };
            RoutedEventHandler loadedHandler = null;
            // One-shot handler: it removes itself after its first run, so later Loaded events do
            // not move focus again.
            loadedHandler = (s, e) =>
            {
                focusAction.Invoke();
                Loaded -= loadedHandler;
            };
            if (IsLoaded)
            {
                focusAction.Invoke();
            }
            else
            {
                Loaded += loadedHandler;
            }
        }

        #endregion

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (DigitsOnly)
            {
                var newText = e.Text;
                // A single non-digit character rejects the whole input text. char.IsDigit also
                // accepts Unicode decimal digits beyond 0-9.
                foreach (char c in newText)
                {
                    if (!char.IsDigit(c))
                    {
                        e.Handled = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Empties the box and puts focus back into it, so typing can resume at once.
        /// </summary>
        private void IconButton_Click(object sender, EventArgs e)
        {
            textBox.Clear();
            textBox.Focus();
        }
    }
}
