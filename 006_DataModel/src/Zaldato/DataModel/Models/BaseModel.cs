using System;
using System.ComponentModel;
using Newtonsoft.Json;
using Zaldato.DataModel.Attributes;
using Zaldato.DataModel.Imps;

namespace Zaldato.DataModel.Models
{
    public abstract partial class BaseModel : INotifyPropertyChanged, IKeyId
    {
        /// <summary>
        /// Backing field for IKeyId.KeyID, which all models inherit through BaseModel.
        /// </summary>
        private String _keyID;
        /// <summary>
        /// Backing handler for INotifyPropertyChanged; it stays null until a subscriber is added.
        /// </summary>
        private PropertyChangedEventHandler propertyChanged;
    }
}
