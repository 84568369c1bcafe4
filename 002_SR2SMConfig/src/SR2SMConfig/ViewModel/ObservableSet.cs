/*
 * Observable collection that keeps out duplicates. Inserting an item already present does nothing,
 * so AddRange skips it silently, and putting an item that sits at another index into a slot throws
 * InvalidOperationException.
 */
using System.Collections.ObjectModel;
using System;
using System.Collections.Generic;

namespace PellaRen
{
    public class ObservableSet<T> : ObservableCollection<T>
    {
        public void AddRange(IEnumerable<T> items)
        {
            foreach (var item in items)
                Add(item);
        }

        protected override void InsertItem(int index, T item)
        {
            if (!Contains(item))
                base.InsertItem(index, item);
        }

        protected override void SetItem(int index, T item)
        {
            int currentItemIndex = this.IndexOf(item);

            // Setting an item into the slot it already occupies is allowed.
            if ((currentItemIndex >= 0) && (currentItemIndex != index))
                throw new InvalidOperationException();

            base.SetItem(index, item);
        }
    }
}
