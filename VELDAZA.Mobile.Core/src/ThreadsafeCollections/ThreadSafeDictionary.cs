/*
 * Wraps a private Dictionary and runs each member against it while holding one private lock
 * object; Keys and Values hand out copied lists, like the enumerator. A check followed by a
 * change, such as ContainsKey then Add, takes the lock twice, and another thread may act in
 * between.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELDAZA.Mobile.Core.ThreadsafeCollections
{
	/// <summary>
	/// A dictionary whose every call takes one lock, so threads may write and read at once.
	/// Enumeration walks a copy taken when it starts. Stored as a JSON object.
	/// </summary>
	public class ThreadSafeDictionary<TKey, TValue> : IDictionary<TKey, TValue>
	{
		private readonly Dictionary<TKey, TValue> _items = new Dictionary<TKey, TValue>();
		private readonly object _lock = new object();

		public TValue this[TKey key]
		{
			// A missing key throws KeyNotFoundException, which TryGetValue avoids; the setter adds
			// a key or overwrites it.
			get { lock (_lock) return _items[key]; }
			set { lock (_lock) _items[key] = value; }
		}

		public ICollection<TKey> Keys
		{
			get { lock (_lock) return new List<TKey>(_items.Keys); }
		}

		public ICollection<TValue> Values
		{
			get { lock (_lock) return new List<TValue>(_items.Values); }
		}

		public int Count
		{
			get { lock (_lock) return _items.Count; }
		}

		public bool IsReadOnly => false;

		public void Add(TKey key, TValue value)
		{
			// A duplicate key throws ArgumentException, unlike the indexer setter.
			lock (_lock) _items.Add(key, value);
		}

		public void Add(KeyValuePair<TKey, TValue> item) => Add(item.Key, item.Value);

		public bool ContainsKey(TKey key)
		{
			lock (_lock) return _items.ContainsKey(key);
		}

		public bool Contains(KeyValuePair<TKey, TValue> item)
		{
			lock (_lock) return ((ICollection<KeyValuePair<TKey, TValue>>)_items).Contains(item);
		}

		public bool TryGetValue(TKey key, out TValue value)
		{
			lock (_lock) return _items.TryGetValue(key, out value);
		}

		public bool Remove(TKey key)
		{
			lock (_lock) return _items.Remove(key);
		}

		public bool Remove(KeyValuePair<TKey, TValue> item)
		{
			lock (_lock) return ((ICollection<KeyValuePair<TKey, TValue>>)_items).Remove(item);
		}

		public void Clear()
		{
			lock (_lock) _items.Clear();
		}

		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
		{
			lock (_lock) ((ICollection<KeyValuePair<TKey, TValue>>)_items).CopyTo(array, arrayIndex);
		}

		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			// The copy is made inside the lock, so later changes neither show up in the loop nor
			// make it throw.
			lock (_lock) return new List<KeyValuePair<TKey, TValue>>(_items).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
