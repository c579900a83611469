/*
 * Code-behind for the contact list's head view; it loads its XAML, and the plug sets its data
 * context.
 */
using System.Windows;
using System.Windows.Controls;
using Zaldato.Contact.ViewModels;

namespace Zaldato.Contact.Views
{
    /// <summary>
    /// HeadView.xaml 的交互逻辑
    /// </summary>
    public partial class HeadView : UserControl
    {
        #region fields
        Zaldato.Dispatcher.Base.BaseViewModel currentVM = null;
        #endregion

        public HeadView()
        {
            InitializeComponent();
        }
    }
}
