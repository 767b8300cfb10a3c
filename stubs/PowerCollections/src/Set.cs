// Stand-in for Wintellect.PowerCollections (assembly PowerCollections): only Set<T> with the
// members this code calls (ctor, Add, Remove, Contains, Clear, Count, enumeration), kept over
// the framework's HashSet<T>.
using System.Collections;
using System.Collections.Generic;

namespace Wintellect.PowerCollections
{
    /// <summary>
    /// An unordered collection of distinct items.
    /// </summary>
    public class Set<T> : ICollection<T>
    {
        private readonly HashSet<T> items = new HashSet<T>();

        /// <summary>
        /// Adds the item; returns true if it was already in the set (the item is then replaced).
        /// </summary>
        public bool Add(T item)
        {
            bool existed = items.Remove(item);
            items.Add(item);
            return existed;
        }

        void ICollection<T>.Add(T item)
        {
            Add(item);
        }

        public bool Remove(T item)
        {
            return items.Remove(item);
        }

        public bool Contains(T item)
        {
            return items.Contains(item);
        }

        public void Clear()
        {
            items.Clear();
        }

        public int Count
        {
            get { return items.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            items.CopyTo(array, arrayIndex);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
