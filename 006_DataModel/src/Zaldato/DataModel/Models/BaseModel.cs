/*
 * Common base for models: a string key marked with the Key attribute, plus change notification
 * through a hand-written event over a private delegate field. Subclass setters call SetProperty,
 * which stores the value and raises PropertyChanged under the caller's property name on every
 * assignment, whether the value is equal or not.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Linq.Expressions;
using Newtonsoft.Json;
using Zaldato.DataModel.Attributes;
using Zaldato.DataModel.Imps;

namespace Zaldato.DataModel.Models
{
    public abstract partial class BaseModel : INotifyPropertyChanged, IKeyId
    {
        private String _keyID;
        private PropertyChangedEventHandler propertyChanged;

        [Key]
        public virtual String KeyID
        {
            get { return _keyID; }
            // Setting the key raises no change notification.
            set { _keyID = value; }
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { propertyChanged += value; }
            remove { propertyChanged -= value; }
        }

        public void OnPropertyChanged(string propertyName)
        {
            propertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises the change of the property the lambda reads, e.g. p => this.Name.
        /// </summary>
        protected void OnPropertyChanged(Expression<Func<object, object>> property)
        {
            // A lambda that returns a value-type property is wrapped in a Convert node, so that
            // node is unwrapped to reach the member access; p => this.Count becomes
            // Convert(this.Count).
            Expression body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            // A body that is not a member access raises the event with a null name.
            OnPropertyChanged((body as MemberExpression)?.Member.Name);
        }

        protected void SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            field = value;
            OnPropertyChanged(propertyName);
        }
    }
}
