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
        /// Raises the change of the property the lambda reads: "p =&gt; Items" gives "Items". A
        /// value-type property comes wrapped in a Convert, whose operand is the property.
        /// </summary>
        protected void OnPropertyChanged(Expression<Func<object, object>> propery)
        {
            Expression body = propery.Body is UnaryExpression unary ? unary.Operand : propery.Body;
            string newProp = ((MemberExpression)body).Member.Name;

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
