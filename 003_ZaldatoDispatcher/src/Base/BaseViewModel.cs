using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace Zaldato.Dispatcher.Base
{
    public abstract class BaseViewModel : INotifyPropertyChanged
    {
        private bool isContextMenuOpen;

        public bool IsContextMenuOpen
        {
            get { return isContextMenuOpen; }
            set { isContextMenuOpen = value;
                OnPropertyChanged("IsContextMenuOpen");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Takes the name from the expression text: "p =&gt; Items" gives "Items". A trailing ")"
        /// is cut off, as when a value-type property is wrapped in Convert(...).
        /// </summary>
        protected void OnPropertyChanged(Expression<Func<object, object>> propery)
        {
            string originalProperty = propery.Body.ToString();
            string newProp = originalProperty.Substring(originalProperty.LastIndexOf(".") + 1);
            if (newProp.EndsWith(")"))
            {
                newProp = newProp.Substring(0, newProp.Length - 1);
            }

            OnPropertyChanged(newProp);
        }

        /// <summary>
        /// 通知UI更新属性
        /// </summary>
        /// <param name="propertyName">属性名</param>
        protected void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            // The handler is copied first so an unsubscribe between the check and the call does
            // not leave it null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public virtual void Dispose()
        {

        }
    }
}
