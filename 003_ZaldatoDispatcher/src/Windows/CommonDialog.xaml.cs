/*
 * Shows a modal message window with one button and uses localized feedback strings for its title
 * and button text when no view model is given. CreateShowDialog sets the data context, owner and
 * callback, places the window in the same three ways as the confirmation dialog and blocks in
 * ShowDialog. The button handler invokes the callback and then sets DialogResult to true, which
 * closes the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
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
    /// CommonDialog.xaml
    /// </summary>
    public partial class CommonDialog : Window
    {
        /// <summary>
        /// 按钮被单击的回调方法
        /// </summary>
        public Action ClickCallback { get; set; }

        public class CommonDialogViewModel : BaseViewModel
        {
            /// <summary>
            /// These defaults apply when CreateShowDialog receives null args, because it then
            /// creates a fresh view model.
            /// </summary>
            public string Title { get; set; } = Zaldato.Language.Properties.Resources.SendFeedbackWindow_Thanks;

            public string ButtonText { get; set; } = Zaldato.Language.Properties.Resources.SendFeedbackWindow_Done;
        }

        protected CommonDialog()
        {
            InitializeComponent();
        }

        protected void btnOk_Click(object sender, RoutedEventArgs e)
        {
            ClickCallback?.Invoke();
            // Setting DialogResult after the callback closes the window, so ShowDialog returns
            // true for a button click.
            this.DialogResult = true;
        }

        /// <summary>
        /// 对话框静态方法
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="args"></param>
        /// <param name="NeedMask"></param>
        public static bool? CreateShowDialog(Window owner, CommonDialogViewModel args = null, bool NeedMask = true, Action clickCallback = null)
        {
            var dlg = new CommonDialog();
            dlg.DataContext = args ?? new CommonDialogViewModel();
            dlg.Owner = owner;
            dlg.ClickCallback = clickCallback;
            // Without an owner the window is transparent and centered on screen. With an owner and
            // NeedMask it is sized over the owner. Otherwise it is transparent and centered on the
            // owner.
            if (owner == null)
            {
                dlg.Background = Brushes.Transparent;
                dlg.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else if (NeedMask)
            {
                if (owner.WindowState == WindowState.Maximized)
                {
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
}
