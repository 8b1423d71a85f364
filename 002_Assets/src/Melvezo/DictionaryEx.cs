/*
 * Dictionary lookup helpers that fall back to a default, create and store missing values, insert
 * or overwrite, or move a value to a new key.
 */
using System.Collections.Generic;

namespace Melvezo
{
	public static class DictionaryEx
	{
		public static TValue GetOrDefault<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key)
		{
			return dict.GetOrDefault(key, default(TValue));
		}

		public static TValue GetOrDefault<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key, TValue defaultValue)
		{
			TValue value;
			return dict.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static TValue GetOrNew<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key) where TValue : new()
		{
			TValue value;
			if (!dict.TryGetValue(key, out value))
			{
				value = new TValue();
				// The new value is stored, so later calls for the same key return this same
				// instance.
				dict.Add(key, value);
			}
			return value;
		}

		/// <returns>새로 추가되었으면 true, 있던 값을 바꿨으면 false</returns>
		public static bool AddOrUpdate<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key, TValue value)
		{
			bool added = !dict.ContainsKey(key);
			dict[key] = value;
			return added;
		}

		public static bool Rename<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key, TKey newKey)
		{
			TValue value;
			// Fails without changes when key is missing or newKey is already taken; renaming a key
			// to itself also returns false, because newKey then exists.
			if (!dict.TryGetValue(key, out value) || dict.ContainsKey(newKey))
			{
				return false;
			}
			dict.Remove(key);
			dict.Add(newKey, value);
			return true;
		}

	}
}
