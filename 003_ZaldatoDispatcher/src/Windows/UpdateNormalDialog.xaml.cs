/*
 * Shows a modal update prompt with a title, a text, an update button and a later button. Update
 * closes it with true; the later button and the SVG button both close it with false.
 * CreateShowDialog fills all four texts, then places the dialog by owner and needMask: with no
 * owner it is transparent and centred on the screen, with needMask it covers the owner's area,
 * otherwise it is transparent and centred on the owner.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace Zaldato.Dispatcher.Windows
{
    /// <summary>
    /// UpdateNormalDialog.xaml logic
    /// </summary>
    public partial class UpdateNormalDialog : Window
    {
        public UpdateNormalDialog()
        {
            InitializeComponent();
        }

        private void btn_update_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void btn_later_Click(object sender, RoutedEventArgs e)
        {
            // False still closes the modal window; ShowDialog returns false, so callers can tell a
            // postponement from an update.
            this.DialogResult = false;
        }

        /// <summary>
        /// Gives the same false result as the later button.
        /// </summary>
        private void SvgButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void SetContent(string title, string content, string okContent, string cancelContent)
        {
            this.tb_title.Text = title;
            this.tb_content.Text = content;
            this.btn_update.Content = okContent;
            this.btn_later.Content = cancelContent;
        }

        public static bool? CreateShowDialog(Window owner, string title, string content, string okContent, string cancelContent, bool needMask = true)
        {
            UpdateNormalDialog dialog = new UpdateNormalDialog();
            dialog.Owner = owner;
            dialog.SetContent(title, content, okContent, cancelContent);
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
            // Blocks until the dialog closes, then returns its DialogResult.
            return dialog.ShowDialog();
        }
    }
}
