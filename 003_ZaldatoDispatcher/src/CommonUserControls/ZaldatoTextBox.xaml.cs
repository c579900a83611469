/*
 * Wraps an inner TextBox named textBox and exposes its look and behavior through dependency
 * properties, adding digits-only input, Escape-to-clear and deferred focusing. When DigitsOnly is
 * on, typed text, pasted data, the space key and the input method editor are each filtered. Any
 * non-digit that still arrives is stripped in TextChanged, and the caret is shifted back.
 * FocusTextInput remembers the element that held focus in the main window, so Escape can send
 * focus back there. It also waits for Loaded when the control is not yet loaded.
 */
using Zaldato.ZalteLio;
using Zaldato.ZalteLio.Modules;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Zaldato.Dispatcher.CommonUserControls
{
    /// <summary>
    /// ZaldatoTextBox.xaml 的交互逻辑
    /// </summary>
    public partial class ZaldatoTextBox : UserControl
    {
        /// <summary>
        /// Set while SanitizeTextBoxText rewrites the inner text, so the TextChanged this causes is
        /// neither sanitized again nor forwarded to subscribers.
        /// </summary>
        private bool isUpdatingText;

        public static readonly DependencyProperty DefaultFocusedProperty = DependencyProperty.Register("DefaultFocused", typeof(bool), typeof(ZaldatoTextBox), new PropertyMetadata(false, OnDefaultFocusedPropertyChanged));
        public static readonly DependencyProperty InnerBorderThicknessProperty = DependencyProperty.Register("InnerBorderThickness", typeof(Thickness), typeof(ZaldatoTextBox), new PropertyMetadata(new Thickness()));
        public static readonly DependencyProperty BorderCornerRadiusProperty = DependencyProperty.Register("BorderCornerRadius", typeof(CornerRadius), typeof(ZaldatoTextBox), new PropertyMetadata(new CornerRadius()));
        public static readonly DependencyProperty TextBoxFillProperty = DependencyProperty.Register("TextBoxFill", typeof(Brush), typeof(ZaldatoTextBox), new PropertyMetadata(System.Windows.Media.Brushes.Transparent));
        /// <summary>
        /// Text padding defaults to 1,1,7,1; the label margin defaults to 8 on the left only.
        /// </summary>
        public static readonly DependencyProperty ZaldatoTextPaddingProperty = DependencyProperty.Register("ZaldatoTextPadding", typeof(Thickness), typeof(ZaldatoTextBox), new PropertyMetadata(new Thickness(1, 1, 7, 1)));
        public static readonly DependencyProperty ZaldatoTextWrappingProperty = DependencyProperty.Register("ZaldatoTextWrapping", typeof(TextWrapping), typeof(ZaldatoTextBox), new PropertyMetadata(TextWrapping.Wrap));
        public static readonly DependencyProperty InnerVerticalAlignmentProperty = DependencyProperty.Register("InnerVerticalAlignment", typeof(VerticalAlignment), typeof(ZaldatoTextBox), new PropertyMetadata(VerticalAlignment.Center));
        public static readonly DependencyProperty AcceptsReturnProperty = DependencyProperty.Register("AcceptsReturn", typeof(bool), typeof(ZaldatoTextBox), new PropertyMetadata(false));
        public static readonly DependencyProperty VerticalScrollBarVisibilityProperty = DependencyProperty.Register("VerticalScrollBarVisibility", typeof(ScrollBarVisibility), typeof(ZaldatoTextBox), new PropertyMetadata(ScrollBarVisibility.Hidden));
        public static readonly DependencyProperty labelTextProperty = DependencyProperty.Register("LabelText", typeof(string), typeof(ZaldatoTextBox), new FrameworkPropertyMetadata(string.Empty));
        public static readonly DependencyProperty LabelMarginProperty = DependencyProperty.Register("LabelMargin", typeof(Thickness), typeof(ZaldatoTextBox), new PropertyMetadata(new Thickness(8, 0, 0, 0)));
        /// <summary>
        /// Text binds two-way by default, so a binding written without a Mode pushes edits back to
        /// its source.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(ZaldatoTextBox), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnTextPropertyChanged));
        public static readonly DependencyProperty TrimTextIsEmptyProperty = DependencyProperty.Register("TrimTextIsEmpty", typeof(bool), typeof(ZaldatoTextBox), new PropertyMetadata(false));
        public static readonly DependencyProperty digitsOnlyProperty = DependencyProperty.Register("DigitsOnly", typeof(bool), typeof(ZaldatoTextBox), new FrameworkPropertyMetadata(false, OnDigitsOnlyPropertyChanged));
        public static readonly DependencyProperty IconNameProperty = DependencyProperty.Register("IconName", typeof(Geometry), typeof(ZaldatoTextBox), new FrameworkPropertyMetadata(null));
        /// <summary>
        /// MaxLength defaults to int.MaxValue, which in effect sets no limit.
        /// </summary>
        public static readonly DependencyProperty maxLengthProperty = DependencyProperty.Register("MaxLength", typeof(int), typeof(ZaldatoTextBox), new FrameworkPropertyMetadata(int.MaxValue));
        public static readonly DependencyProperty isReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(ZaldatoTextBox), new FrameworkPropertyMetadata(false));

        public ZaldatoTextBox()
        {
            this.InitializeComponent();
            // Pasting is intercepted on the inner text box, so TextBox_Pasting can cancel
            // non-digit pastes while DigitsOnly is on.
            DataObject.AddPastingHandler(this.textBox, TextBox_Pasting);
        }

        public bool DefaultFocused
        {
            get
            {
                return (bool)this.GetValue(DefaultFocusedProperty);
            }
            set
            {
                this.SetValue(DefaultFocusedProperty, value);
            }
        }

        /// <summary>
        /// Runs on every change of DefaultFocused, whichever the new value, and focuses the inner
        /// text box through FocusTextInput.
        /// </summary>
        private static void OnDefaultFocusedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textBox = d as ZaldatoTextBox;
            if (textBox != null)
            {
                textBox.FocusTextInput();
            }
        }
        public Thickness InnerBorderThickness
        {
            get
            {
                return (Thickness)this.GetValue(InnerBorderThicknessProperty);
            }
            set
            {
                this.SetValue(InnerBorderThicknessProperty, value);
            }
        }
        public CornerRadius BorderCornerRadius
        {
            get
            {
                return (CornerRadius)this.GetValue(BorderCornerRadiusProperty);
            }
            set
            {
                this.SetValue(BorderCornerRadiusProperty, value);
            }
        }
	public Brush TextBoxFill
	{
		get
		{
			return (Brush)this.GetValue(TextBoxFillProperty);
		}
		set
		{
			this.SetValue(TextBoxFillProperty, value);
		}
	}
	public Thickness ZaldatoTextPadding
	{
		get
		{
			return (Thickness)this.GetValue(ZaldatoTextPaddingProperty);
		}
		set
		{
			this.SetValue(ZaldatoTextPaddingProperty, value);
		}
	}
	public TextWrapping ZaldatoTextWrapping
	{
		get
		{
			return (TextWrapping)this.GetValue(ZaldatoTextWrappingProperty);
		}
		set
		{
			this.SetValue(ZaldatoTextWrappingProperty, value);
		}
	}
        public VerticalAlignment InnerVerticalAlignment
        {
            get
            {
                return (VerticalAlignment)this.GetValue(InnerVerticalAlignmentProperty);
            }
            set
            {
                this.SetValue(InnerVerticalAlignmentProperty, value);
            }
        }
        public bool AcceptsReturn
        {
            get
            {
                return (bool)this.GetValue(AcceptsReturnProperty);
            }
            set
            {
                this.SetValue(AcceptsReturnProperty, value);
            }
        }
        public ScrollBarVisibility VerticalScrollBarVisibility
        {
            get
            {
                return (ScrollBarVisibility)this.GetValue(VerticalScrollBarVisibilityProperty);
            }
            set
            {
                this.SetValue(VerticalScrollBarVisibilityProperty, value);
            }
        }
	public string LabelText
	{
		get
		{
			return this.GetValue(labelTextProperty).ToString();
		}
		set
		{
			this.SetValue(labelTextProperty, value);
		}
	}
	public Thickness LabelMargin
	{
		get
		{
			return (Thickness)this.GetValue(LabelMarginProperty);
		}
		set
		{
			this.SetValue(LabelMarginProperty, value);
		}
	}
	public string Text
	{
		get
		{
			return (string)this.GetValue(TextProperty);
		}
		set
		{
			this.SetValue(TextProperty, value);
		}
	}

	private static void OnTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
	}

	/// <summary>
	/// Whitespace-only text counts as empty: for "  " Trim gives "", so TrimTextIsEmpty becomes
	/// true. The flag is refreshed only when this method is called.
	/// </summary>
	public void UpdateEmpty()
	{
		TrimTextIsEmpty = string.IsNullOrEmpty(Text) || string.IsNullOrEmpty(Text.Trim());
	}

	public bool TrimTextIsEmpty
	{
		get
		{
			return (bool)this.GetValue(TrimTextIsEmptyProperty);
		}
		set
		{
			this.SetValue(TrimTextIsEmptyProperty, value);
		}
	}
    public bool DigitsOnly
    {
        get
        {
            return (bool)this.GetValue(digitsOnlyProperty);
        }
        set
        {
            this.SetValue(digitsOnlyProperty, value);
        }
    }

    /// <summary>
    /// Turning DigitsOnly on disables the input method editor and at once strips non-digits already
    /// present. Turning it off re-enables the editor and leaves the text as it is.
    /// </summary>
    private static void OnDigitsOnlyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var textBox = d as ZaldatoTextBox;
        if (textBox != null)
        {
            textBox.UpdateInputMethodState();
            textBox.SanitizeTextBoxText();
        }
    }
    public Geometry IconName
    {
        get
        {
            return (Geometry)this.GetValue(IconNameProperty);
        }
        set
        {
            this.SetValue(IconNameProperty, value);
        }
    }
    public int MaxLength
    {
        get
        {
           return (int)this.GetValue(maxLengthProperty);
        }
        set
        {
            this.SetValue(maxLengthProperty, value);
        }
    }
    public bool IsReadOnly
    {
        get
        {
            return (bool)this.GetValue(isReadOnlyProperty);
        }
        set
        {
            this.SetValue(isReadOnlyProperty, value);
        }
    }

    /// <summary>
    /// Carries the inner box's TextChanged args to subscribers of this control, after sanitizing
    /// has run.
    /// </summary>
    public event TextChangedEventHandler TextChanged;
    private void OnTextChanged(TextChangedEventArgs args)
    {
        var handler = this.TextChanged;
        if (handler != null)
        {
            handler(this, args);
        }
    }
    /// <summary>
    /// Sanitizing runs before subscribers see the event. The rewrite it makes raises a second
    /// TextChanged, which the isUpdatingText guard suppresses.
    /// </summary>
    private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
    {
        if (isUpdatingText)
        {
            return;
        }
        SanitizeTextBoxText();
        OnTextChanged(e);
    }

    /// <summary>
    /// Element that had focus in the main window when FocusTextInput ran; Escape sends focus back
    /// to it.
    /// </summary>
    private System.Windows.IInputElement previousFocused = null;
    protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
    {
        // Once keyboard focus is lost, Escape no longer moves focus anywhere until FocusTextInput
        // runs again.
        base.OnLostKeyboardFocus(e);
        previousFocused = null;
    }
    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
        // Escape is marked handled, clears only the inner text box's text and then returns focus
        // to the remembered element once.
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
        // With DigitsOnly set, space is blocked at key level, in addition to the character check
        // in TextBox_PreviewTextInput.
        if (DigitsOnly && e.Key == Key.Space)
        {
            e.Handled = true;
        }
        base.OnPreviewKeyDown(e);
    }
    public void FocusTextInput()
    {
        // Captured before focus moves, so it holds the element that Escape should restore.
        previousFocused = FocusManager.GetFocusedElement(System.Windows.Application.Current.MainWindow);
        // A Tag whose text is "Search" also sends a report to ZalteLioManager before focusing.
        if(this.Tag !=null && this.Tag.ToString()== "Search")
        {
            ZalteLioManager.Instance.ReadyReport(new MainWindowOpreationModule()
            {
                Content = "",
                ShowType = MainWindowOpreationModule.ShowTypeEnum.main_left,
                ClickContent = MainWindowOpreationModule.ClickContentEnum.inner_search
            });
        }
        Action focusAction = () =>
        {
            // Focus is queued at Background priority, so higher-priority work already queued runs
            // first. The caret then goes to the end of the existing text.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                textBox.Focus();
                // 直接使用内置TextBox的CaretIndex属性
                if (textBox.Text != null)
                {
                    textBox.CaretIndex = textBox.Text.Length;
                }
            }));
        };

        RoutedEventHandler loadedHandler = null;
        // The Loaded handler detaches itself after one run, so each call focuses at most once even
        // if the control loads again later.
        loadedHandler = (s, e) =>
        {
            focusAction();
            this.Loaded -= loadedHandler;
        };

        if (this.IsLoaded)
        {
            focusAction();
        }
        else
        {
            this.Loaded += loadedHandler;
        }
    }
    
    /// <summary>
    /// 验证输入的字符是否为数字
    /// </summary>
    private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
    {
        // Rejects the whole composition if any character in it is not a digit: "1a" is dropped
        // entirely instead of keeping the "1".
        if (DigitsOnly)
        {
            // 检查输入的字符是否为数字
            string text = e.Text;
            for (int i = 0; i < text.Length; i++)
            {
                if (!char.IsDigit(text[i]))
                {
                    e.Handled = true;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// With DigitsOnly on, a paste is cancelled when it carries no text format or when its text
    /// contains any non-digit.
    /// </summary>
    private void TextBox_Pasting(object sender, DataObjectPastingEventArgs e)
    {
        if (!DigitsOnly)
        {
            return;
        }

        var pastedText = GetPastedText(e.DataObject);
        if (pastedText == null)
        {
            e.CancelCommand();
            return;
        }

        if (!IsDigitsOnly(pastedText))
        {
            e.CancelCommand();
        }
    }

    private void UpdateInputMethodState()
    {
        // The input method editor is enabled exactly when DigitsOnly is false.
        InputMethod.SetIsInputMethodEnabled(textBox, !DigitsOnly);
    }

    /// <summary>
    /// Removes every non-digit from the inner text and moves the caret left by the number of
    /// removed characters that stood before it.
    /// </summary>
    private void SanitizeTextBoxText()
    {
        if (!DigitsOnly || textBox == null)
        {
            return;
        }

        var currentText = textBox.Text;
        if (IsDigitsOnly(currentText))
        {
            return;
        }

        // For "12a3" with the caret at 3, only 'a' (index 2) lies before the caret, so the text
        // becomes "123" and the caret becomes 2.
        var caretIndex = textBox.CaretIndex;
        var removedBeforeCaret = 0;
        var digitsBuilder = new char[currentText == null ? 0 : currentText.Length];
        var index = 0;
        if (currentText != null)
        {
            for (int i = 0; i < currentText.Length; i++)
            {
                char c = currentText[i];
                if (char.IsDigit(c))
                {
                    digitsBuilder[index] = c;
                    index++;
                }
                else if (i < caretIndex)
                {
                    removedBeforeCaret++;
                }
            }
        }

        var digits = new string(digitsBuilder, 0, index);
        // The flag brackets the assignment, so TextBox_TextChanged ignores the event this rewrite
        // raises.
        isUpdatingText = true;
        textBox.Text = digits;
        textBox.CaretIndex = Math.Max(0, caretIndex - removedBeforeCaret);
        isUpdatingText = false;
    }

    /// <summary>
    /// Null and empty count as digits only; char.IsDigit accepts any Unicode decimal digit, not
    /// only 0 to 9.
    /// </summary>
    private static bool IsDigitsOnly(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return true;
        }

        foreach (var chr in text)
        {
            if (!char.IsDigit(chr))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Unicode text is preferred over plain text. Null means neither format is present or the data
    /// is not a string.
    /// </summary>
    private static string GetPastedText(IDataObject dataObject)
    {
        if (dataObject.GetDataPresent(DataFormats.UnicodeText))
        {
            return dataObject.GetData(DataFormats.UnicodeText) as string;
        }

        if (dataObject.GetDataPresent(DataFormats.Text))
        {
            return dataObject.GetData(DataFormats.Text) as string;
        }

        return null;
    }
    }
}
