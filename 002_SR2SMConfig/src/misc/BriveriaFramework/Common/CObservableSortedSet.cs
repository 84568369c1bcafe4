/*
 * Keeps a duplicate-free set of items in sorted order and notifies WPF bindings of changes. Items
 * live in a List that is re-sorted after each Add and whenever an item raises PropertyChanged.
 * Every change is announced as a Reset of the whole collection, because a sort can move any item.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace PellaRen.Common
{
    public class CObservableSortedSet<T> : ICollection<T>, INotifyCollectionChanged, INotifyPropertyChanged
        where T : INotifyPropertyChanged, IComparable
    {
        List<T> _innerCollection;

        public CObservableSortedSet()
        {
            this._innerCollection = new List<T>();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _innerCollection.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }


        public void Add(T item)
        {
            // Duplicates are detected with Equals; an equal item is ignored and is not subscribed
            // to a second time.
            if (_innerCollection.Contains(item))
                return ;
            _innerCollection.Add(item);
            // List.Sort uses the items' IComparable and is not stable, so items that compare equal
            // may swap places on each sort.
            _innerCollection.Sort();
            item.PropertyChanged += item_PropertyChanged;
            if (CollectionChanged != null)
                CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public bool Remove(T item)
        {
            bool bfind = _innerCollection.Remove(item);
            if (bfind)
            {
                if (CollectionChanged != null)
                    CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                item.PropertyChanged -= item_PropertyChanged;
            }
            return bfind;
        }

        /// <summary>
        /// A change to any property of any item, even one CompareTo ignores, triggers a full
        /// re-sort and a Reset. The item's event args are then forwarded as the set's own
        /// PropertyChanged, with the set as sender.
        /// </summary>
        void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            _innerCollection.Sort();

            if (CollectionChanged != null)
                CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            if (this.PropertyChanged != null)
                PropertyChanged(this, e);
        }

        public void Clear()
        {
            // Unsubscribing before clearing stops removed items from re-sorting this set or
            // raising its events.
            foreach (T item in _innerCollection)
                item.PropertyChanged -= item_PropertyChanged;
            _innerCollection.Clear();
            if (CollectionChanged != null)
                CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public bool Contains(T item)
        {
            return _innerCollection.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            _innerCollection.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return this._innerCollection.Count; }
        }

        public bool IsReadOnly
        {
            // Always false, since a List is never read-only through IList.
            get { return (this._innerCollection as IList).IsReadOnly; }
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
