/*
 * Accumulates duel records under keys built from a list of strings joined with dots, so
 * {"DiscardCard","Hero"} is stored as "DiscardCard.Hero". Each key holds a running integer total
 * and, when the list overload of Record is used, a growing list of string values. Both
 * dictionaries are serialized by Json.NET and restored through the JsonConstructor. Reads return 0
 * or an empty list for unknown keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace EvtaRel.Duel
{
	/// <summary>
	/// 듀얼 중 기록. 키 목록(예: {"DiscardCard"})마다 횟수/수치 합계와 값(카드 이름 등) 목록을 모은다.
	/// </summary>
	public class Archive : ICloneable
	{
		[JsonProperty]
		private readonly Dictionary<string, int> counts;

		[JsonProperty]
		private readonly Dictionary<string, List<string>> values;

		public Archive()
		{
			counts = new Dictionary<string, int>();
			values = new Dictionary<string, List<string>>();
		}

		[JsonConstructor]
		public Archive(Dictionary<string, int> counts, Dictionary<string, List<string>> values)
		{
			// Null-coalescing lets JSON that lacks either dictionary still deserialize into a
			// usable empty record.
			this.counts = counts ?? new Dictionary<string, int>();
			this.values = values ?? new Dictionary<string, List<string>>();
		}

		public void Record(List<string> keys, int value = 1)
		{
			var key = ToKey(keys);
			int current;
			// TryGetValue leaves current at 0 for a new key, so a first Record with value 3 stores
			// 3. Later calls add to the total, and a negative value lowers it.
			counts.TryGetValue(key, out current);
			counts[key] = current + value;
		}

		public void Record(List<string> keys, List<string> valueList, int value = 1)
		{
			// The count is bumped through the other overload first, so a key's total still moves
			// by value even when valueList is empty.
			Record(keys, value);
			var key = ToKey(keys);
			List<string> list;
			if (values.TryGetValue(key, out list) == false)
			{
				list = new List<string>();
				values.Add(key, list);
			}
			list.AddRange(valueList);
		}

		public int Get(List<string> keys)
		{
			int value;
			// An unknown key leaves value at its default 0.
			counts.TryGetValue(ToKey(keys), out value);
			return value;
		}

		public int Get(string key)
		{
			// A single string matches the one-element list form, because joining one item adds no
			// dot.
			return Get(new List<string> { key });
		}

		public List<string> GetList(List<string> keys)
		{
			List<string> list;
			// A copy is returned, so callers cannot change the stored list.
			return values.TryGetValue(ToKey(keys), out list) ? list.ToList() : new List<string>();
		}

		public void Reset()
		{
			counts.Clear();
			values.Clear();
		}

		// 한 기록(키)만 지운다
		public void Reset(string key)
		{
			// The key here is the already-joined string, such as "DiscardCard.Hero", not the list
			// form that Record takes.
			counts.Remove(key);
			values.Remove(key);
		}

		public object Clone()
		{
			// Each value list is copied, so a clone and its source never share a list.
			return new Archive(new Dictionary<string, int>(counts), values.ToDictionary(pair => pair.Key, pair => pair.Value.ToList()));
		}

		private static string ToKey(List<string> keys)
		{
			// Dots inside a part are not escaped, so {"A.B"} and {"A","B"} address the same entry.
			return string.Join(".", keys);
		}
	}
}
