/*
 * Keeps items in a list sorted by key, so enqueuing is a linear search plus an insert and
 * dequeuing takes the front item. Enumeration yields items in dequeue order.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Melvezo
{
	/// <summary>
	/// 키가 작은 것부터 꺼내는 큐. 키가 같으면 넣은 순서대로.
	/// </summary>
	public class PriorityQueue<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>> where TKey : IComparable<TKey>
	{
		private readonly List<KeyValuePair<TKey, TValue>> items = new List<KeyValuePair<TKey, TValue>>();

		public int Count
		{
			get { return items.Count; }
		}

		public void Enqueue(TKey key, TValue value)
		{
			// Inserting after the last key that is less than or equal keeps equal keys first in,
			// first out. For example, keys [1, 3, 3] plus a new 3 go to index 3.
			int index = items.FindLastIndex(p => p.Key.CompareTo(key) <= 0);
			items.Insert(index + 1, new KeyValuePair<TKey, TValue>(key, value));
		}

		public TValue PeekValue()
		{
			// Throws ArgumentOutOfRangeException when the queue is empty, as does Dequeue.
			return items[0].Value;
		}

		public TValue Dequeue()
		{
			TValue value = items[0].Value;
			items.RemoveAt(0);
			return value;
		}

		public bool Remove(TValue value)
		{
			int index = items.FindIndex(p => EqualityComparer<TValue>.Default.Equals(p.Value, value));
			if (index < 0)
			{
				return false;
			}
			items.RemoveAt(index);
			return true;
		}

		public void Clear()
		{
			items.Clear();
		}

		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
