/*
 * Exposes the items of an IItemsProvider as a read-only list that fetches them in fixed-size
 * pages, and only when an index is read. Count is asked of the provider once and cached, and each
 * page is fetched once and kept in a dictionary by page number. Refresh drops both caches and
 * raises Count, Item[] and Reset notifications so bound views re-read everything. Every mutator
 * throws NotSupportedException except Remove, which rereads from the provider when the item is
 * found. Searches, copying and enumeration walk the indexer, so they load every page up to where
 * they stop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Utilities.DataVirtualization
{
    /// <summary> Коллекция, загружающая элементы у поставщика по страницам (для привязки к таблицам) </summary>
    public interface IVirtualizingCollection
    {
        /// <summary> Поставщик элементов коллекции </summary>
        object Provider { get; }

        /// <summary> Забывает загруженные страницы и заново запрашивает количество элементов </summary>
        void Refresh();
    }

    /// <summary>
    /// Список, элементы которого загружаются у поставщика страницами по мере обращения к ним.
    /// Загруженные страницы хранятся до вызова Refresh.
    /// </summary>
    public class VirtualizingCollection<T> : IList<T>, IList, IVirtualizingCollection,
                                             INotifyCollectionChanged, INotifyPropertyChanged
    {
        private readonly IItemsProvider<T> itemsProvider;
        private readonly int pageSize;
        private readonly Dictionary<int, IList<T>> pages = new Dictionary<int, IList<T>>();
        /// <summary>
        /// Any negative value means the count is unknown, so a provider that returns 0 is cached as
        /// 0 and not asked again.
        /// </summary>
        private int count = -1;

        public VirtualizingCollection(IItemsProvider<T> itemsProvider)
            : this(itemsProvider, 100)
        {
        }

        /// <summary>
        /// The indexer divides by pageSize, so it must be above zero.
        /// </summary>
        public VirtualizingCollection(IItemsProvider<T> itemsProvider, int pageSize)
        {
            if (itemsProvider == null)
                throw new ArgumentNullException("itemsProvider");
            this.itemsProvider = itemsProvider;
            this.pageSize = pageSize;
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        object IVirtualizingCollection.Provider
        {
            get { return itemsProvider; }
        }

        /// <summary> Количество элементов (запрашивается у поставщика при первом обращении) </summary>
        public int Count
        {
            get
            {
                if (count < 0)
                    count = itemsProvider.FetchCount();
                return count;
            }
        }

        public T this[int index]
        {
            get
            {
                if (index < 0 || index >= Count)
                    throw new ArgumentOutOfRangeException("index");
                // With pageSize 100, index 250 gives page 2 (items 200 to 299) and offset 250 %
                // 100 = 50 within that page.
                int pageIndex = index / pageSize;
                IList<T> page;
                if (!pages.TryGetValue(pageIndex, out page))
                {
                    // The last page may come back shorter than pageSize; offsets stay inside it as
                    // long as the provider's item count matches Count.
                    page = itemsProvider.FetchRange(pageIndex * pageSize, pageSize);
                    pages[pageIndex] = page;
                }
                return page[index % pageSize];
            }
            set { throw new NotSupportedException(); }
        }

        /// <summary> Забывает загруженные страницы и заново запрашивает количество элементов </summary>
        public void Refresh()
        {
            // Clearing the pages and resetting count together keeps the items and Count taken from
            // the same state of the provider.
            pages.Clear();
            count = -1;
            OnPropertyChanged("Count");
            // Item[] is the property name bindings watch for indexer changes.
            OnPropertyChanged("Item[]");
            NotifyCollectionChangedEventHandler handler = CollectionChanged;
            if (handler != null)
                handler(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary> Убирает элемент из коллекции: коллекция перечитывается у поставщика </summary>
        public bool Remove(T item)
        {
            // The provider is not asked to delete anything: the item vanishes after the reread
            // only if it was already removed at the source.
            if (IndexOf(item) < 0)
                return false;
            Refresh();
            return true;
        }

        public int IndexOf(T item)
        {
            EqualityComparer<T> comparer = EqualityComparer<T>.Default;
            // Linear scan through the indexer, so finding an item near the end fetches every page
            // before it.
            for (int i = 0; i < Count; i++)
                if (comparer.Equals(this[i], item))
                    return i;
            return -1;
        }

        public bool Contains(T item)
        {
            return IndexOf(item) >= 0;
        }

        public IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
                yield return this[i];
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            // Loads every page; array needs room for Count items starting at arrayIndex.
            for (int i = 0; i < Count; i++)
                array[arrayIndex + i] = this[i];
        }

        public bool IsReadOnly
        {
            // Read-only to callers, though Refresh and Remove can still change what the list
            // shows.
            get { return true; }
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #region Не поддерживаемые изменения

        /// <summary>
        /// Items come only from the provider, so additions through the list are refused.
        /// </summary>
        public void Add(T item)
        {
            throw new NotSupportedException();
        }

        public void Insert(int index, T item)
        {
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IList

        object IList.this[int index]
        {
            get { return this[index]; }
            set { throw new NotSupportedException(); }
        }

        int IList.Add(object value)
        {
            throw new NotSupportedException();
        }

        bool IList.Contains(object value)
        {
            // Values that are not T, null included, are reported as absent.
            return value is T && Contains((T)value);
        }

        int IList.IndexOf(object value)
        {
            return value is T ? IndexOf((T)value) : -1;
        }

        void IList.Insert(int index, object value)
        {
            throw new NotSupportedException();
        }

        void IList.Remove(object value)
        {
            // Values of another type are ignored without error.
            if (value is T)
                Remove((T)value);
        }

        /// <summary> Истина: представления коллекции (DataGrid) не добавляют в неё новые строки </summary>
        bool IList.IsFixedSize
        {
            get { return true; }
        }

        void ICollection.CopyTo(Array array, int index)
        {
            for (int i = 0; i < Count; i++)
                array.SetValue(this[i], index + i);
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return this; }
        }

        #endregion
    }
}
