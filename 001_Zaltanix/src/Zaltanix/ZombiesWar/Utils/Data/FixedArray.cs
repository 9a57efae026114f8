using System;
using System.Collections;
using System.Collections.Generic;

namespace Zaltanix.ZombiesWar.Utils.Data
{
    /// <summary>
    /// Array of Size slots allocated once. An empty slot holds null; Count is the number of
    /// filled slots.
    /// </summary>
    public class FixedArray<T> : IEnumerable<T>
    {
        private readonly T[] _items;

        public FixedArray(int size, bool storeResult = true)
        {
            _items = new T[size];
        }

        public int Size
        {
            get { return _items.Length; }
        }

        public int Count { get; private set; }

        public bool IsFull
        {
            get { return Count >= Size; }
        }

        public T this[int index]
        {
            get { return _items[index]; }
            set
            {
                if (_items[index] != null) Count--;
                _items[index] = value;
                if (value != null) Count++;
            }
        }

        /// <summary>
        /// Puts the item in the first empty slot; does nothing when full.
        /// </summary>
        public void Add(T item)
        {
            int index = FindAvailableIndex();
            if (index < 0) return;

            this[index] = item;
        }

        /// <summary>
        /// The first empty slot, or -1 when full.
        /// </summary>
        public int FindAvailableIndex()
        {
            for (int i = 0; i < _items.Length; i++)
            {
                if (_items[i] == null) return i;
            }

            return -1;
        }

        /// <summary>
        /// -1 when the item is not held.
        /// </summary>
        public int IndexOf(T item)
        {
            if (item == null) return -1;

            return Array.IndexOf(_items, item);
        }

        public bool Contains(T item)
        {
            return IndexOf(item) >= 0;
        }

        public T Find(Predicate<T> match)
        {
            foreach (T item in _items)
            {
                if (item != null && match(item)) return item;
            }

            return default(T);
        }

        /// <summary>
        /// Empties the slot; with compact the later slots move down one, so no gap is left.
        /// </summary>
        public void Remove(int index, bool compact)
        {
            this[index] = default(T);

            if (!compact) return;

            Array.Copy(_items, index + 1, _items, index, _items.Length - index - 1);
            _items[_items.Length - 1] = default(T);
        }

        public bool Remove(T item, bool compact = true)
        {
            int index = IndexOf(item);
            if (index < 0) return false;

            Remove(index, compact);
            return true;
        }

        public void Clear()
        {
            Array.Clear(_items, 0, _items.Length);
            Count = 0;
        }

        public void CopyFrom(FixedArray<T> other)
        {
            Clear();

            for (int i = 0; i < Size && i < other.Size; i++)
            {
                this[i] = other[i];
            }
        }

        /// <summary>
        /// Puts in output the items of other that this array does not hold.
        /// </summary>
        public void ComplementOf(FixedArray<T> other, FixedArray<T> output)
        {
            output.Clear();

            foreach (T item in other)
            {
                if (item != null && !Contains(item)) output.Add(item);
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return ((IEnumerable<T>)_items).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
