/*
 * Implements a custom WPF modal dialog. Show builds a view model holding the message, the button
 * set and the icon. The private constructor uses ButtonsOf to decide which tagged buttons in the
 * buttons panel stay visible and whether the text input appears. A click passes the button's Tag
 * and the entered Text through ZaldatoMessageBoxResult.Of into the stored result and closes the
 * window, and Show then returns that result. MessagBoxTextBox is the input control, keeping its
 * Text in step with an inner TextBox, and MessageBoxIcon draws a coloured shape for the chosen
 * MessageBoxImage.
 */
using Zaldato.CommonHelper;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace Zaldato.CommonControls.MessageBox
{
    /// <summary>
    /// What the dialog returned: None when no button gave a result, one of the four button kinds,
    /// or Text when the input dialog was confirmed.
    /// </summary>
    public enum ZaldatoMessageBoxResultType
    {
        None,
        OK,
        Cancel,
        Yes,
        No,
        Text,
    }

    public enum ZaldatoMessageBoxButton
    {
        OK,
        OKCancel,
        YesNoCancel,
        YesNo,
        /// <summary>
        /// ButtonsOf handles OKCancel, Text, YesNoCancel and YesNo explicitly; OK and any other
        /// value get a single OK button.
        /// </summary>
        Text = 5,
    }

    /// <summary>
    /// Bound as the dialog's DataContext. Each setter raises PropertyChanged, even when the value
    /// is unchanged, and passes its own name through the base class's CallerMemberName parameter.
    /// </summary>
    public class ZaldatoMessageBoxViewModel : MessageBoxBase
    {
        private ZaldatoMessageBoxButton messageBoxType;
        private MessageBoxImage messageBoxImage;
        private string message;
        private string text;

        public ZaldatoMessageBoxButton MessageBoxType
        {
            get => messageBoxType;
            set { messageBoxType = value; OnPropertyChanged(); }
        }

        public MessageBoxImage MessageBoxImage
        {
            get => messageBoxImage;
            set { messageBoxImage = value; OnPropertyChanged(); }
        }

        public string Message
        {
            get => message;
            set { message = value; OnPropertyChanged(); }
        }

        public string Text
        {
            get => text;
            set { text = value; OnPropertyChanged(); }
        }
    }

    /// <summary>
    /// The four button results and None are shared instances created on first read, while each Text
    /// result is a new object. Compare results by ResultType.
    /// </summary>
    public class ZaldatoMessageBoxResult
    {
        private ZaldatoMessageBoxResultType resultType;
        private string text;

        private static ZaldatoMessageBoxResult noneResult;

        private static ZaldatoMessageBoxResult yesResult;

        private static ZaldatoMessageBoxResult noResult;

        private static ZaldatoMessageBoxResult okResult;

        private static ZaldatoMessageBoxResult cancelResult;

        /// <summary>
        /// Private, so instances come only from the static properties and from Of. This is why Text
        /// is non-null only on a Text result.
        /// </summary>
        private ZaldatoMessageBoxResult(ZaldatoMessageBoxResultType resultType, string text = null)
        {
            this.resultType = resultType;
            this.text = text;
        }

        public ZaldatoMessageBoxResultType ResultType => resultType;

        /// <summary>
        /// The entered text; set only on a Text result.
        /// </summary>
        public string Text => text;

        public static ZaldatoMessageBoxResult None => noneResult ??= new ZaldatoMessageBoxResult(ZaldatoMessageBoxResultType.None);
        public static ZaldatoMessageBoxResult Yes => yesResult ??= new ZaldatoMessageBoxResult(ZaldatoMessageBoxResultType.Yes);
        public static ZaldatoMessageBoxResult No => noResult ??= new ZaldatoMessageBoxResult(ZaldatoMessageBoxResultType.No);
        public static ZaldatoMessageBoxResult OK => okResult ??= new ZaldatoMessageBoxResult(ZaldatoMessageBoxResultType.OK);
        public static ZaldatoMessageBoxResult Cancel => cancelResult ??= new ZaldatoMessageBoxResult(ZaldatoMessageBoxResultType.Cancel);

        /// <summary>
        /// The buttons a button set shows, each named by the result it gives. The Text set asks for
        /// input and confirms it with OK.
        /// </summary>
        public static ZaldatoMessageBoxResultType[] ButtonsOf(ZaldatoMessageBoxButton button)
        {
            switch (button)
            {
                // The input dialog reuses the OKCancel pair of buttons.
                case ZaldatoMessageBoxButton.OKCancel:
                case ZaldatoMessageBoxButton.Text:
                    return new[] { ZaldatoMessageBoxResultType.OK, ZaldatoMessageBoxResultType.Cancel };
                case ZaldatoMessageBoxButton.YesNoCancel:
                    return new[] { ZaldatoMessageBoxResultType.Yes, ZaldatoMessageBoxResultType.No, ZaldatoMessageBoxResultType.Cancel };
                case ZaldatoMessageBoxButton.YesNo:
                    return new[] { ZaldatoMessageBoxResultType.Yes, ZaldatoMessageBoxResultType.No };
                default:
                    return new[] { ZaldatoMessageBoxResultType.OK };
            }
        }

        /// <summary>
        /// The result of clicking a button: OK on the Text set gives a Text result with the entered
        /// text; every other click gives the shared result of that button.
        /// </summary>
        public static ZaldatoMessageBoxResult Of(ZaldatoMessageBoxButton button, ZaldatoMessageBoxResultType clicked, string text)
        {
            // A Text result never carries null, because a null entry becomes an empty string.
            // Cancel on the Text set falls through to the shared Cancel result.
            if (button == ZaldatoMessageBoxButton.Text && clicked == ZaldatoMessageBoxResultType.OK)
                return new ZaldatoMessageBoxResult(ZaldatoMessageBoxResultType.Text, text ?? string.Empty);
            switch (clicked)
            {
                case ZaldatoMessageBoxResultType.OK: return OK;
                case ZaldatoMessageBoxResultType.Cancel: return Cancel;
                case ZaldatoMessageBoxResultType.Yes: return Yes;
                case ZaldatoMessageBoxResultType.No: return No;
                // None or Text as the clicked value both give None.
                default: return None;
            }
        }
    }
    /// <summary>
    /// Base for view models. OnPropertyChanged does nothing when no handler is attached.
    /// </summary>
    public abstract class MessageBoxBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
    public partial class ZaldatoMessageBox : Window, IComponentConnector, IStyleConnector
    {
        /// <summary>
        /// Null until a button is clicked. Closing the window any other way leaves it null, and
        /// Show turns that into None.
        /// </summary>
        private ZaldatoMessageBoxResult messageBoxResult;

        /// <summary>
        /// Called only by Show. InitializeComponent must run first, because it connects the named
        /// parts buttons and input that the following lines use.
        /// </summary>
        private ZaldatoMessageBox(ZaldatoMessageBoxViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
            var shown = ZaldatoMessageBoxResult.ButtonsOf(viewModel.MessageBoxType);
            // Every child of the buttons panel is cast to Button, and its Tag is cast to
            // ZaldatoMessageBoxResultType, so each child needs such a Tag or the cast throws.
            // Buttons outside the set are collapsed, not removed. Example: YesNo leaves Yes and No
            // visible and collapses OK and Cancel.
            foreach (Button button in buttons.Children)
                button.Visibility = shown.Contains((ZaldatoMessageBoxResultType)button.Tag) ? Visibility.Visible : Visibility.Collapsed;
            // The input row appears only for the Text button set.
            input.Visibility = viewModel.MessageBoxType == ZaldatoMessageBoxButton.Text ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Every button's click ends here (through the window's button style); closing the window
        /// otherwise leaves the result None.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = (ZaldatoMessageBoxViewModel)DataContext;
            // MessageBoxType and Text are read from the view model at click time, so the result
            // carries the text as it stands when OK is pressed.
            messageBoxResult = ZaldatoMessageBoxResult.Of(viewModel.MessageBoxType, (ZaldatoMessageBoxResultType)((Button)sender).Tag, viewModel.Text);
            // Closing ends the ShowDialog call in Show, which then reads messageBoxResult.
            Close();
        }

        /// <summary>
        /// Shows a modal message box over the main window and returns the clicked button's result;
        /// with ZaldatoMessageBoxButton.Text it asks for a line of text, which a Text result carries.
        /// </summary>
        public static ZaldatoMessageBoxResult Show(string message, string caption, ZaldatoMessageBoxButton button = ZaldatoMessageBoxButton.OK, MessageBoxImage image = MessageBoxImage.None)
        {
            // Read before the box exists: WPF makes the first window created the main window.
            var owner = Application.Current?.MainWindow;
            var box = new ZaldatoMessageBox(new ZaldatoMessageBoxViewModel { Message = message, MessageBoxType = button, MessageBoxImage = image, Text = string.Empty })
            {
                Title = caption
            };
            // Setting Owner to a window that has never been shown throws
            // InvalidOperationException. Without an owner, the box centres on the screen instead
            // of over the main window.
            if (owner != null && owner.IsVisible)
                box.Owner = owner;
            else
                box.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // ShowDialog blocks until the box closes, so the result is already set when the next
            // line reads it.
            box.ShowDialog();
            return box.messageBoxResult ?? ZaldatoMessageBoxResult.None;
        }

        /// <summary>
        /// Shorthand for a single OK button with the error icon. It returns OK, or None if the
        /// window is closed without clicking.
        /// </summary>
        public static ZaldatoMessageBoxResult ShowError(string message, string caption)
        {
            return Show(message, caption, ZaldatoMessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    public partial class MessagBoxTextBox : UserControl, IComponentConnector
    {
        /// <summary>
        /// Every property here except IsReadOnly is registered with OnPropertyChanged, which copies
        /// the whole set of values to the inner parts on any change, not just the changed one.
        /// </summary>
        public static readonly DependencyProperty InnerBorderThicknessProperty = DependencyProperty.Register("InnerBorderThickness", typeof(Thickness), typeof(MessagBoxTextBox),
                                                                     new FrameworkPropertyMetadata(default(Thickness), OnPropertyChanged));
        public static readonly DependencyProperty BorderCornerRadiusProperty = DependencyProperty.Register("BorderCornerRadius", typeof(double), typeof(MessagBoxTextBox),
                                                             new FrameworkPropertyMetadata(default(Double), OnPropertyChanged));
        public static readonly DependencyProperty ZaldatoTextWrappingProperty = DependencyProperty.Register("ZaldatoTextWrapping", typeof(TextWrapping), typeof(MessagBoxTextBox),
                                                           new FrameworkPropertyMetadata(TextWrapping.Wrap, OnPropertyChanged));
        public static readonly DependencyProperty labelTextProperty = DependencyProperty.Register("LabelText", typeof(string), typeof(MessagBoxTextBox),
                                                      new FrameworkPropertyMetadata(default(string), OnPropertyChanged));
        /// <summary>
        /// Text starts as string.Empty, so the watermark is visible until something is typed.
        /// </summary>
        public static readonly DependencyProperty textProperty = DependencyProperty.Register("Text", typeof(string), typeof(MessagBoxTextBox),
                              new UIPropertyMetadata(string.Empty, OnPropertyChanged));
        public static readonly DependencyProperty digitsOnlyProperty = DependencyProperty.Register("DigitsOnly", typeof(bool), typeof(MessagBoxTextBox),
                                  new PropertyMetadata(default(Boolean), OnPropertyChanged));
        public static readonly DependencyProperty iconNameProperty = DependencyProperty.Register("IconName", typeof(MessageBoxImage), typeof(MessagBoxTextBox),
                                      new FrameworkPropertyMetadata(default(MessageBoxImage), OnPropertyChanged));
        public static readonly DependencyProperty maxLengthProperty = DependencyProperty.Register("MaxLength", typeof(int), typeof(MessagBoxTextBox),
                                   new FrameworkPropertyMetadata(default(Int32), OnPropertyChanged));
        /// <summary>
        /// Registered without metadata, so it defaults to false and a change runs no callback.
        /// </summary>
        public static readonly DependencyProperty isReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(Boolean), typeof(MessagBoxTextBox));

        /// <summary>
        /// Kept in a field so Unloaded removes the same delegate that Loaded added; a new lambda
        /// would not match on removal.
        /// </summary>
        private TextChangedEventHandler _onTextChangedHandler;
        /// <summary>
        /// The element that had keyboard focus when the control loaded, restored when it unloads.
        /// </summary>
        private IInputElement previousFocused;

        public MessagBoxTextBox()
        {
            InitializeComponent();
            // Copies the inner box's text into Text. OnPropertyChanged then finds the two equal
            // and skips writing back, so the update does not loop.
            _onTextChangedHandler = (s, e) => Text = textBox.Text;
            // While DigitsOnly is set, marking the event handled rejects any typed input
            // containing a non-digit. char.IsDigit accepts any Unicode decimal digit, not only 0
            // to 9.
            textBox.PreviewTextInput += (s, e) => e.Handled = DigitsOnly && !e.Text.All(char.IsDigit);
            Loaded += (s, e) =>
            {
                // Attached only while the control is in the tree, so Text follows the inner box
                // only between Loaded and Unloaded.
                textBox.TextChanged += _onTextChangedHandler;
                // Focus moves into the box so the dialog opens ready for typing.
                previousFocused = Keyboard.FocusedElement;
                Keyboard.Focus(textBox);
            };
            Unloaded += (s, e) =>
            {
                textBox.TextChanged -= _onTextChangedHandler;
                // Focus goes back only if something was focused before the control loaded.
                if (previousFocused != null)
                    Keyboard.Focus(previousFocused);
            };
        }

        public Thickness InnerBorderThickness
        {
            get => (Thickness)GetValue(InnerBorderThicknessProperty);
            set => SetValue(InnerBorderThicknessProperty, value);
        }

        public double BorderCornerRadius
        {
            get => (double)GetValue(BorderCornerRadiusProperty);
            set => SetValue(BorderCornerRadiusProperty, value);
        }

        public TextWrapping ZaldatoTextWrapping
        {
            get => (TextWrapping)GetValue(ZaldatoTextWrappingProperty);
            set => SetValue(ZaldatoTextWrappingProperty, value);
        }

        public string LabelText
        {
            get => (string)GetValue(labelTextProperty);
            set => SetValue(labelTextProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(textProperty);
            set => SetValue(textProperty, value);
        }

        public bool DigitsOnly
        {
            get => (bool)GetValue(digitsOnlyProperty);
            set => SetValue(digitsOnlyProperty, value);
        }

        public int MaxLength
        {
            get => (int)GetValue(maxLengthProperty);
            set => SetValue(maxLengthProperty, value);
        }

        public bool IsReadOnly
        {
            get => (bool)GetValue(isReadOnlyProperty);
            set => SetValue(isReadOnlyProperty, value);
        }

        /// <summary>
        /// Passes each property on to the inner border, text box and watermark; the watermark shows
        /// only while the text is empty. A MaxLength of 0 means no limit, as in TextBox.
        /// </summary>
        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (MessagBoxTextBox)d;
            // Named parts are null until InitializeComponent connects them, so a change that
            // arrives earlier is skipped.
            if (control.textBox == null)
                return;
            control.border.BorderThickness = control.InnerBorderThickness;
            control.border.CornerRadius = new CornerRadius(control.BorderCornerRadius);
            control.textBox.TextWrapping = control.ZaldatoTextWrapping;
            control.textBox.MaxLength = control.MaxLength;
            control.tb_water.Text = control.LabelText;
            // Written only when different. This avoids re-raising TextChanged and resetting the
            // inner box while the user types.
            if (control.textBox.Text != control.Text)
                control.textBox.Text = control.Text;
            control.tb_water.Visibility = string.IsNullOrEmpty(control.Text) ? Visibility.Visible : Visibility.Collapsed;
        }
    }

    public partial class MessageBoxIcon : UserControl, IComponentConnector
    {
        /// <summary>
        /// Drawn by a Path part named path, which the callback below sets on every change of
        /// IconName.
        /// </summary>
        public static readonly DependencyProperty IconNameProperty = DependencyProperty.Register("IconName", typeof(MessageBoxImage), typeof(MessageBoxIcon),
            new FrameworkPropertyMetadata(default(MessageBoxImage), OnPropertyChanged));

        public MessageBoxIcon()
        {
            InitializeComponent();
        }

        public MessageBoxImage IconName
        {
            get => (MessageBoxImage)GetValue(IconNameProperty);
            set => SetValue(IconNameProperty, value);
        }

        /// <summary>
        /// A red disc for an error, an amber triangle for a warning, a blue disc for information and
        /// a green one for a question; nothing for None.
        /// </summary>
        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var icon = (MessageBoxIcon)d;
            // A circle of radius 10 around (12,12), made of two half arcs on a 24 by 24 grid. The
            // Warning case swaps in a triangle.
            string data = "M12,2 A10,10 0 1 1 12,22 A10,10 0 1 1 12,2 Z";
            string color;
            switch (icon.IconName)
            {
                // MessageBoxImage gives Hand and Stop the same value as Error, Exclamation the
                // same as Warning, and Asterisk the same as Information, so those names take the
                // same branches.
                case MessageBoxImage.Error: color = "#E53935"; break;
                case MessageBoxImage.Warning: color = "#FFA000"; data = "M12,2 L23,21 L1,21 Z"; break;
                case MessageBoxImage.Information: color = "#1E88E5"; break;
                case MessageBoxImage.Question: color = "#43A047"; break;
                // None or any value not listed leaves color null, which clears both Data and Fill
                // so nothing is drawn.
                default: color = null; break;
            }
            icon.path.Data = color == null ? null : Geometry.Parse(data);
            // BrushConverter parses the colour string into a new brush on each change.
            icon.path.Fill = color == null ? null : (Brush)new BrushConverter().ConvertFromString(color);
        }
    }
}
