/*
 * Shows a modal window that asks the user to confirm sending a file. It is laid over its owner
 * window and bound to a view model holding the file's name, size, icon and contact. The OK and
 * Cancel handlers set DialogResult, which closes the window and becomes the value that ShowDialog
 * returns.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Zaldato.CommonLog;
using Zaldato.ChannelNetwork;
using Zaldato.Dispatcher.Base;

namespace Zaldato.Dispatcher.Windows
{
    /// <summary>
    /// SendConfirmDialog.xaml 的交互逻辑
    /// </summary>
    public partial class SendConfirmDialog : Window
    {
        public SendConfirmDialog()
        {
            InitializeComponent();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// Copies the owner's position, size, maximized state and MaxHeight so the dialog covers
        /// the owner exactly, then blocks until it closes.
        /// </summary>
        public static bool? CreateShowDialog(Window owner, SendConfirmDialogViewModel args)
        {
            return new SendConfirmDialog()
            {
                Owner = owner,
                DataContext = args,
                Left = owner.Left,
                Top = owner.Top,
                Width = owner.ActualWidth,
                Height = owner.ActualHeight,
                WindowState = owner.WindowState == WindowState.Maximized ? WindowState.Maximized : WindowState.Normal,
                MaxHeight = owner.MaxHeight,
            }.ShowDialog();
        }

        public class SendConfirmDialogViewModel : BaseViewModel
        {
            public string FileName { get; set; }
            public string FileSize { get; set; }
            public ImageSource IconSource { get; set; }
            public Zaldato.DataModel.Models.HeadModel Contact { get; set; }
        }
    }
}
