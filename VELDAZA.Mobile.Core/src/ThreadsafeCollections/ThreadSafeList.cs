/*
 * Wraps a private List and runs each member against it under one private lock object. A read of
 * Count followed by an index, or IndexOf followed by RemoveAt, takes two separate locks, so
 * another thread may change the list in between.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace VELDAZA.Mobile.Core.ThreadsafeCollections
{
	/// <summary>
	/// A list whose every call takes one lock, so threads may add, remove and read at once.
	/// Enumeration walks a copy taken when it starts. Stored as a JSON array.
	/// </summary>
	public class ThreadSafeList<T> : IList<T>
	{
		private readonly List<T> _items;
		private readonly object _lock = new object();

		public ThreadSafeList()
		{
			_items = new List<T>();
		}

		public ThreadSafeList(IEnumerable<T> collection)
		{
			// The source is copied, so later changes to it are not seen here.
			_items = new List<T>(collection);
		}

		public T this[int index]
		{
			get { lock (_lock) return _items[index]; }
			set { lock (_lock) _items[index] = value; }
		}

		public int Count
		{
			get { lock (_lock) return _items.Count; }
		}

		public bool IsReadOnly => false;

		public void Add(T item)
		{
			lock (_lock) _items.Add(item);
		}

		public void AddRange(IEnumerable<T> items)
		{
			// The source is enumerated into a copy before the lock is taken, so only the append
			// itself holds the lock.
			var copy = new List<T>(items);
			lock (_lock) _items.AddRange(copy);
		}

		public void Insert(int index, T item)
		{
			lock (_lock) _items.Insert(index, item);
		}

		public void InsertRange(int index, IEnumerable<T> items)
		{
			var copy = new List<T>(items);
			lock (_lock) _items.InsertRange(index, copy);
		}

		public bool Remove(T item)
		{
			lock (_lock) return _items.Remove(item);
		}

		public void RemoveAt(int index)
		{
			lock (_lock) _items.RemoveAt(index);
		}

		public int RemoveAll(Predicate<T> match)
		{
			// The predicate runs while the lock is held, so other callers wait until it has run
			// over every item.
			lock (_lock) return _items.RemoveAll(match);
		}

		public int FindIndex(Predicate<T> match)
		{
			lock (_lock) return _items.FindIndex(match);
		}

		public int IndexOf(T item)
		{
			lock (_lock) return _items.IndexOf(item);
		}

		public bool Contains(T item)
		{
			lock (_lock) return _items.Contains(item);
		}

		public void Clear()
		{
			lock (_lock) _items.Clear();
		}

		public void CopyTo(T[] array, int arrayIndex)
		{
			lock (_lock) _items.CopyTo(array, arrayIndex);
		}

		public IEnumerator<T> GetEnumerator()
		{
			// Copied inside the lock, so a loop over it sees the items as they were and does not
			// fail on later changes.
			lock (_lock) return new List<T>(_items).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
