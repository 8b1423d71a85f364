/*
 * A List<T> that carries its own JSON text: RawValue serializes the whole list, FromRawValue
 * parses such text back, and ToListField copies any sequence into one.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvtaRel
{
	public class ListField<T> : List<T>, DrasaBex.ICustomFieldType<string>
	{
		public ListField() : base() { }
		public ListField(int capacity) : base(capacity) { }
		public ListField(IEnumerable<T> collection) : base(collection) { }

		public string RawValue => JsonConvert.SerializeObject(this);
		public static ListField<T> FromRawValue(string rawValue) => JsonConvert.DeserializeObject<ListField<T>>(rawValue);
	}

	public static class ListFieldExt
	{
		public static ListField<T> ToListField<T>(this IEnumerable<T> collection) => new ListField<T>(collection);
	}
}
