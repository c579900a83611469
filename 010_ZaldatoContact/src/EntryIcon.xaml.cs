/*
 * Code-behind for the plug's entry icon; it only loads the XAML layout.
 */
using System.Windows.Controls;
using System.Windows;
using Zaldato.Contact.ViewModels;

namespace Zaldato.Contact
{
    /// <summary>
    /// EntryIcon.xaml 的交互逻辑
    /// </summary>
    public partial class EntryIcon : UserControl
    {
        public EntryIcon()
        {
            InitializeComponent();
        }
    }
}
