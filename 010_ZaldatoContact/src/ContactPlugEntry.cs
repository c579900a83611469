using Zaldato.Dispatcher;
using System.Windows;
using Zaldato.Contact.Views;
using Zaldato.Contact.ViewModels;
using Zaldato.Dispatcher.Base;
using Zaldato.CommonHelper;
using Zaldato.DataModel.Constants;

namespace Zaldato.Contact
{
    /// <summary>
    /// 联系人插件入口
    /// </summary>
    public class ContactPlugEntry : BasePlug
    {
        #region 实例
        /// <summary>
        /// Static field holding a single plugin instance, shared by every caller in the process.
        /// </summary>
        private static ContactPlugEntry main;
        #endregion 
    }
}
