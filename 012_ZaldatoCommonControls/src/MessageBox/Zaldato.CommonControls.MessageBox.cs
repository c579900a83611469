using Zaldato.CommonHelper;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Zaldato.CommonControls.MessageBox
{
    /// <summary>
    /// Text is the result type returned when the dialog collects input instead of a button choice.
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

    /// <summary>
    /// Text is pinned to 5, which leaves 4 unused. Persisted or cast values depend on these numbers
    /// staying fixed.
    /// </summary>
    public enum ZaldatoMessageBoxButton
    {
        OK,
        OKCancel,
        YesNoCancel,
        YesNo,
        Text = 5,
    }

    /// <summary>
    /// This view model carries the button set, icon, message and entered text for one dialog.
    /// </summary>
    public class ZaldatoMessageBoxViewModel : MessageBoxBase
    {
        private ZaldatoMessageBoxButton messageBoxType;
        private MessageBoxImage messageBoxImage;
        private string message;
        private string text;
    }

    public class ZaldatoMessageBoxResult
    {
        private ZaldatoMessageBoxResultType resultType;
        private string text;

        /// <summary>
        /// Shared static instances are kept for each button result. Text results need their own
        /// instance because they carry a string.
        /// </summary>
        private static ZaldatoMessageBoxResult noneResult;

        private static ZaldatoMessageBoxResult yesResult;

        private static ZaldatoMessageBoxResult noResult;

        private static ZaldatoMessageBoxResult okResult;

        private static ZaldatoMessageBoxResult cancelResult;
    }
    public abstract class MessageBoxBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
    }
    public partial class ZaldatoMessageBox : Window, IComponentConnector, IStyleConnector
    {
        /// <summary>
        /// This holds the result the dialog returns when it closes.
        /// </summary>
        private ZaldatoMessageBoxResult messageBoxResult;
        private bool _contentLoaded;
    }

    public partial class MessagBoxTextBox : UserControl, IComponentConnector
    {
        public static readonly DependencyProperty InnerBorderThicknessProperty = DependencyProperty.Register("InnerBorderThickness", typeof(Thickness), typeof(MessagBoxTextBox),
                                                                     new FrameworkPropertyMetadata(default(Thickness), OnPropertyChanged));
        public static readonly DependencyProperty BorderCornerRadiusProperty = DependencyProperty.Register("BorderCornerRadius", typeof(double), typeof(MessagBoxTextBox),
                                                             new FrameworkPropertyMetadata(default(Double), OnPropertyChanged));
        public static readonly DependencyProperty ZaldatoTextWrappingProperty = DependencyProperty.Register("ZaldatoTextWrapping", typeof(TextWrapping), typeof(MessagBoxTextBox),
                                                           new FrameworkPropertyMetadata(TextWrapping.Wrap, OnPropertyChanged));
        /// <summary>
        /// The field names are lowercase, but the registered property names are capitalized.
        /// Bindings use the registered names.
        /// </summary>
        public static readonly DependencyProperty labelTextProperty = DependencyProperty.Register("LabelText", typeof(string), typeof(MessagBoxTextBox),
                                                      new FrameworkPropertyMetadata(default(string), OnPropertyChanged));
        /// <summary>
        /// Text defaults to an empty string rather than null, and it uses UIPropertyMetadata.
        /// </summary>
        public static readonly DependencyProperty textProperty = DependencyProperty.Register("Text", typeof(string), typeof(MessagBoxTextBox),
                              new UIPropertyMetadata(string.Empty, OnPropertyChanged));
        /// <summary>
        /// DigitsOnly uses plain PropertyMetadata and defaults to false, which allows any text.
        /// </summary>
        public static readonly DependencyProperty digitsOnlyProperty = DependencyProperty.Register("DigitsOnly", typeof(bool), typeof(MessagBoxTextBox),
                                  new PropertyMetadata(default(Boolean), OnPropertyChanged));
        public static readonly DependencyProperty iconNameProperty = DependencyProperty.Register("IconName", typeof(MessageBoxImage), typeof(MessagBoxTextBox),
                                      new FrameworkPropertyMetadata(default(MessageBoxImage), OnPropertyChanged));
        /// <summary>
        /// The default of 0 comes from default(Int32). What 0 means depends on how the handler
        /// applies it.
        /// </summary>
        public static readonly DependencyProperty maxLengthProperty = DependencyProperty.Register("MaxLength", typeof(int), typeof(MessagBoxTextBox),
                                   new FrameworkPropertyMetadata(default(Int32), OnPropertyChanged));
        /// <summary>
        /// IsReadOnly is registered without metadata, so no handler runs when it changes.
        /// </summary>
        public static readonly DependencyProperty isReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(Boolean), typeof(MessagBoxTextBox));

        /// <summary>
        /// The text-changed handler is kept in a field so the same delegate can later be detached.
        /// </summary>
        private TextChangedEventHandler _onTextChangedHandler;
        /// <summary>
        /// The previously focused element is stored so focus can go back to it.
        /// </summary>
        private IInputElement previousFocused;
        internal MessagBoxTextBox root;
        internal Border border;
        internal TextBlock tb_water;
        internal TextBox textBox;
        private bool _contentLoaded;
    }

    public partial class MessageBoxIcon : UserControl, IComponentConnector
    {
        /// <summary>
        /// The icon is chosen by the MessageBoxImage value, and the default is None.
        /// </summary>
        public static readonly DependencyProperty IconNameProperty = DependencyProperty.Register("IconName", typeof(MessageBoxImage), typeof(MessageBoxIcon),
            new FrameworkPropertyMetadata(default(MessageBoxImage), OnPropertyChanged));

        internal MessageBoxIcon root;
        internal System.Windows.Shapes.Path path;
        private bool _contentLoaded;
    }
}
