/*
 * Shows a modal confirmation window bound to CommonConfirmDialogViewModel and reports which button
 * the user chose. CreateShowDialog builds the window, sets the view model as its data context,
 * stores the callback and places the window relative to the owner before blocking in ShowDialog.
 * Either click handler records the chosen button type, passes it to the callback and then sets
 * DialogResult, which closes the window; ShowDialog returns true for the confirm button and false
 * for cancel. The converter turns the ButtonType flags into the localized text of the confirm
 * button.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Zaldato.DataModel.Enums;
using Zaldato.CommonControls;
using Zaldato.Dispatcher.Base;
using System.Windows.Documents.DocumentStructures;
using Zaldato.CommonHelper;
using Zaldato.CommonLog;
using Zaldato.DataCommon;
using Zaldato.Language.Properties;

namespace Zaldato.Dispatcher.Windows
{
    /// <summary>
    /// CommonConfirmDialog.xaml
    /// </summary>
    public partial class CommonConfirmDialog : Window
    {
        private ButtonTypeEnum clickButton;

        public ButtonTypeEnum ClickButtonType
        {
            get { return clickButton; }
            set { clickButton = value; }
        }

        /// <summary>
        /// 按钮被单击的回调方法
        /// </summary>
        public Action<ButtonTypeEnum> ClickCallback { get; set; }

        public class CommonConfirmDialogViewModel : BaseViewModel
        {
            public string Title { get; set; }

            public string Content { get; set; }

            public ButtonTypeEnum ButtonType { get; set; } = ButtonTypeEnum.Ok;

            public bool IsCheck { get; set; }

            public bool ShowCheckBox { get; set; }

            /// <summary>
            /// Two columns only when the confirm button is shown and Cancel is among the flags;
            /// otherwise the single visible button takes one column.
            /// </summary>
            public int ButtonColumns
            {
                get
                {
                    if (IsShowComfirmButton && ButtonType.HasFlag(ButtonTypeEnum.Cancel))
                    {
                        return 2;
                    }
                    else
                    {
                        return 1;
                    }
                }
            }

            public bool IsShowComfirmButton
            {
                get
                {
                    // The flags are read as a plain integer: 0 and 1 hide the confirm button, 2
                    // through 127 show it, and 128 or more hides it.
                    int sum = (int)ButtonType;
                    return !(sum < 2 || sum >= 128);
                }
            }
        }

        protected CommonConfirmDialog()
        {
            InitializeComponent();
        }

        protected void btnOk_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            // The button's Tag is used when it is a ButtonTypeEnum, so the markup decides which
            // type a confirm-style button reports; an untagged button counts as Ok.
            this.ClickButtonType = btn.Tag is ButtonTypeEnum ? (ButtonTypeEnum)btn.Tag : ButtonTypeEnum.Ok;
            ClickCallback?.Invoke(ClickButtonType);
            // The callback runs before DialogResult is set, because setting it closes the modal
            // window and ends ShowDialog with this value.
            this.DialogResult = true;
        }
        protected void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.ClickButtonType = ButtonTypeEnum.Cancel;
            ClickCallback?.Invoke(ClickButtonType);
            this.DialogResult = false;
        }


        /// <summary>
        /// 对话框静态方法
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="args"></param>
        /// <param name="NeedMask"></param>
        public static bool? CreateShowDialog(Window owner, CommonConfirmDialogViewModel args, bool NeedMask = true, Action<ButtonTypeEnum> clickCallback = null)
        {
            var dlg = new CommonConfirmDialog();
            dlg.DataContext = args;
            dlg.Owner = owner;
            dlg.ClickCallback = clickCallback;
            // Without an owner the window is transparent and centered on screen. With an owner and
            // NeedMask it takes the owner's bounds so its own background covers the owner.
            // Otherwise it is transparent and centered on the owner.
            if (owner == null)
            {
                dlg.Background = Brushes.Transparent;
                dlg.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else if (NeedMask)
            {
                if (owner.WindowState == WindowState.Maximized)
                {
                    // A maximized owner is matched by maximizing the dialog too, capped at the
                    // owner's MaxHeight.
                    dlg.WindowState = owner.WindowState;
                    dlg.MaxHeight = owner.MaxHeight;
                }
                else
                {
                    dlg.Left = owner.Left;
                    dlg.Top = owner.Top;
                    dlg.Width = owner.ActualWidth;
                    dlg.Height = owner.ActualHeight;
                }
            }
            else
            {
                dlg.Background = Brushes.Transparent;
                dlg.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            return dlg.ShowDialog();
        }
    }

    public class ButtonOKTypeToMulitLangConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Flags are tested in a fixed priority and the first match wins, so Ok combined with
            // Cancel yields the Ok text, while Cancel alone yields the Cancel text.
            var buttonType = (ButtonTypeEnum)value;
            //根据BtnType决定按钮内容
            if (buttonType.HasFlag(ButtonTypeEnum.TryAgain))
            {
                return Resources.TryAgain;
            }
            else if (buttonType.HasFlag(ButtonTypeEnum.Ok))
            {
                return Resources.Ok;
            }
            else if (buttonType.HasFlag(ButtonTypeEnum.Download))
            {
                return Resources.Download;
            }
            else if (buttonType.HasFlag(ButtonTypeEnum.Delete))
            {
                return Resources.Delete;
            }
            else if (buttonType.HasFlag(ButtonTypeEnum.End))
            {
                return Resources.End;
            }
            else if (buttonType.HasFlag(ButtonTypeEnum.Update))
            {
                return Resources.UpdateNow;
            }
            else if (buttonType.HasFlag(ButtonTypeEnum.Cancel))
            {
                return Resources.Cancel;
            }
            else
            {
                return Resources.Ok;
            }
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Conversion runs one way only; the button text is never written back.
            throw new System.NotSupportedException();
        }
    }
}
