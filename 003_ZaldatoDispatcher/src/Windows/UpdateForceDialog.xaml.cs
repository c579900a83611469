/*
 * Shows a modal update prompt with a title, a text and a single confirm button that closes it with
 * a true result. CreateShowDialog fills the texts, then places the dialog by owner and needMask:
 * with no owner it is transparent and centred on the screen, with needMask it covers the owner's
 * area, otherwise it is transparent and centred on the owner.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace Zaldato.Dispatcher.Windows
{
    /// <summary>
    /// UpdateForceDialog.xaml logic
    /// </summary>
    public partial class UpdateForceDialog : Window
    {
        public UpdateForceDialog()
        {
            InitializeComponent();
        }

        private void btn_update_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window shown with ShowDialog closes it, and ShowDialog
            // returns this value.
            this.DialogResult = true;
        }

        private void SetContent(string title, string content, string okContent)
        {
            this.tb_title.Text = title;
            this.tb_content.Text = content;
            this.btn_update.Content = okContent;
        }

        public static bool? CreateShowDialog(Window owner, string title, string content, string okContent, bool needMask = true)
        {
            UpdateForceDialog dialog = new UpdateForceDialog();
            dialog.Owner = owner;
            dialog.SetContent(title, content, okContent);
            if (owner == null)
            {
                dialog.Background = Brushes.Transparent;
                dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else if (needMask)
            {
                // A maximized owner makes the dialog maximize too; otherwise it copies the owner's
                // position and actual size, so it lies exactly over the owner.
                if (owner.WindowState == WindowState.Maximized)
                {
                    dialog.WindowState = owner.WindowState;
                    dialog.MaxHeight = owner.MaxHeight;
                }
                else
                {
                    dialog.Left = owner.Left;
                    dialog.Top = owner.Top;
                    dialog.Width = owner.ActualWidth;
                    dialog.Height = owner.ActualHeight;
                }
            }
            else
            {
                dialog.Background = Brushes.Transparent;
                dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            return dialog.ShowDialog();
        }
    }
}
