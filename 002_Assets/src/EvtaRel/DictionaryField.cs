using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvtaRel
{
	/// <summary>
	/// 한 필드에 Json 문자열로 저장되는 Dictionary (ListField 와 같은 방식)
	/// </summary>
	public class DictionaryField<TKey, TValue> : Dictionary<TKey, TValue>, DrasaBex.ICustomFieldType<string>
	{
		public DictionaryField() : base() { }
		public DictionaryField(IDictionary<TKey, TValue> dictionary) : base(dictionary) { }

		public string RawValue => JsonConvert.SerializeObject(this);
		public static DictionaryField<TKey, TValue> FromRawValue(string rawValue) => JsonConvert.DeserializeObject<DictionaryField<TKey, TValue>>(rawValue);
	}
}
