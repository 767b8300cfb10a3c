using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Utilities.SpecialCollections
{
    /// <summary>
    /// Наблюдаемая коллекция, которая помнит элементы, добавленные или изменённые (PropertyChanged),
    /// и элементы, удалённые после последнего вызова ResetToNonChanges
    /// </summary>
    public class ObservableChangesControlCollection<T> : ObservableCollection<T>
    {
        private readonly List<T> addedItems = new List<T>();
        private readonly List<T> changedItems = new List<T>();
        private readonly List<T> removedItems = new List<T>();

        /// <summary> Добавленные и изменённые элементы, находящиеся в коллекции </summary>
        public List<T> ChangedItems
        {
            get { return new List<T>(changedItems); }
        }

        /// <summary> Удалённые элементы, бывшие в коллекции при последнем сбросе </summary>
        public List<T> RemovedItems
        {
            get { return new List<T>(removedItems); }
        }

        /// <summary> Забывает все изменения: текущее содержимое считается исходным </summary>
        public void ResetToNonChanges()
        {
            addedItems.Clear();
            changedItems.Clear();
            removedItems.Clear();
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            OnItemAdded(item);
        }

        protected override void SetItem(int index, T item)
        {
            T oldItem = this[index];
            base.SetItem(index, item);
            OnItemRemoved(oldItem);
            OnItemAdded(item);
        }

        protected override void RemoveItem(int index)
        {
            T item = this[index];
            base.RemoveItem(index);
            OnItemRemoved(item);
        }

        protected override void ClearItems()
        {
            List<T> items = new List<T>(this);
            base.ClearItems();
            foreach (T item in items)
                OnItemRemoved(item);
        }

        private void OnItemAdded(T item)
        {
            // Вернувшийся исходный элемент больше не удалён
            if (!Remove(removedItems, item))
                addedItems.Add(item);
            if (IndexOf(changedItems, item) < 0)
                changedItems.Add(item);
            INotifyPropertyChanged notifier = item as INotifyPropertyChanged;
            if (notifier != null)
            {
                notifier.PropertyChanged -= Item_PropertyChanged;
                notifier.PropertyChanged += Item_PropertyChanged;
            }
        }

        private void OnItemRemoved(T item)
        {
            INotifyPropertyChanged notifier = item as INotifyPropertyChanged;
            if (notifier != null && IndexOf(this, item) < 0)
                notifier.PropertyChanged -= Item_PropertyChanged;
            Remove(changedItems, item);
            // Элемент, добавленный после сброса, нигде не сохранён
            if (!Remove(addedItems, item))
                removedItems.Add(item);
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            T item = (T)sender;
            if (IndexOf(changedItems, item) < 0)
                changedItems.Add(item);
        }

        /// <summary> Поиск по ссылке для ссылочных типов (Equals описаний сравнивает не все поля) </summary>
        private static int IndexOf(IList<T> list, T item)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (typeof(T).IsValueType ? EqualityComparer<T>.Default.Equals(list[i], item) : ReferenceEquals(list[i], item))
                    return i;
            }
            return -1;
        }

        private static bool Remove(List<T> list, T item)
        {
            int i = IndexOf(list, item);
            if (i >= 0)
                list.RemoveAt(i);
            return i >= 0;
        }
    }
}
