/*
 * Attaches to a ContactSelectorControl and, when that control raises Loaded, runs LoadedCommand
 * with the control's DataContext as its parameter. The Loaded handler is added in OnAttached and
 * removed through Dispose in OnDetaching, so the command runs only while the behavior is attached.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Zaldato.Dispatcher.Controls
{
    public class SelectorBehavior : System.Windows.Interactivity.Behavior<ContactSelectorControl>
    {
        public static readonly DependencyProperty LoadedCommandProperty =
           DependencyProperty.Register("LoadedCommand", typeof(ICommand), typeof(SelectorBehavior), new PropertyMetadata(null));

        /// <summary>
        /// 窗口加载完毕之后执行的命令
        /// 需要绑定成只读
        /// </summary>
        public ICommand LoadedCommand
        {
            get { return (ICommand)GetValue(LoadedCommandProperty); }
            set { SetValue(LoadedCommandProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            this.AssociatedObject.Loaded += AssociatedObject_Loaded;
        }
        
        #region 命令

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded is raised each time the control enters the tree again, so the command can run
            // more than once.
            this.LoadedCommand.Execute(this.AssociatedObject.DataContext);
        }

        #endregion


        protected override void OnDetaching()
        {
            base.OnDetaching();

            Dispose();
        }

        private void Dispose()
        {
            AssociatedObject.Loaded -= AssociatedObject_Loaded;
        }
    }
}
