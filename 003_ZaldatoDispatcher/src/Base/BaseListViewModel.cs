/*
 * Generic view-model base exposing a bindable collection and its current selection; each setter
 * stores the value and raises PropertyChanged with the property's name.
 */
using System.Collections.ObjectModel;

namespace Zaldato.Dispatcher.Base
{
    public class BaseListViewModel<T> : BaseViewModel
    {
        private ObservableCollection<T> _items;
        private T _selectedItem;

        public ObservableCollection<T> Items
        {
            get { return _items; }
            // Only subclasses may replace the whole collection.
            protected set
            {
                _items = value;
                base.OnPropertyChanged(p => Items);
            }
        }

        public virtual T SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                base.OnPropertyChanged(p => SelectedItem);
            }
        }
    }
}
