/*
 * Base for view models that raise property-change notifications and follow a WPF element's load
 * lifecycle. The element's Loaded and Unloaded events are routed to overridable methods that do
 * nothing by default, and change notices can be raised by name or by a lambda.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;

namespace Zaldato.Dispatcher.Base
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public ViewModelBase(FrameworkElement element)
        {
            // The element must not be null, and it keeps this view model referenced through these
            // handlers.
            element.Loaded += OnLoaded;
            element.Unloaded += OnUnloaded;
        }

        #region 事件
        protected virtual void OnLoaded(object sender, RoutedEventArgs e)
        {
        }

        protected virtual void OnUnloaded(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        #region 通知属性设置
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        protected void OnPropertyChanged(Expression<Func<object, object>> propery)
        {
            var body = propery.Body.ToString();
            // The name is the text after the last dot, so x => x.Name yields Name, and a trailing
            // parenthesis is then dropped.
            var param = body.Substring(body.LastIndexOf(".") + 1);
            if (param.EndsWith(")"))
            {
                param = param.Substring(0, param.Length - 1);
            }
            OnPropertyChanged(param);
        }
        #endregion
    }
}
