using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Zaldato.CommonHelper.Collections
{
    /// <summary>
    /// Keeps its items ordered by the comparer (the items' own order when none is given): each item
    /// goes to its sorted place whatever index it is inserted at, after the items equal to it.
    /// </summary>
    public class SortedObservableCollection<T> : ObservableCollection<T>
    {
        private readonly IComparer<T> comparer;

        public SortedObservableCollection(IComparer<T> comparer = null)
        {
            this.comparer = comparer ?? Comparer<T>.Default;
        }

        protected override void InsertItem(int index, T item)
        {
            int low = 0, high = Count;
            while (low < high)
            {
                int mid = (low + high) / 2;
                if (comparer.Compare(this[mid], item) <= 0)
                    low = mid + 1;
                else
                    high = mid;
            }
            base.InsertItem(low, item);
        }

        protected override void SetItem(int index, T item)
        {
            base.RemoveItem(index);
            InsertItem(index, item);
        }
    }
}
