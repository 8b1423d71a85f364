using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvtaRel
{
	// JSON 문자열 하나로 DB 필드에 저장되는 사전 (ListField 와 같은 방식)
	public class DictionaryField<TKey, TValue> : Dictionary<TKey, TValue>, DrasaBex.ICustomFieldType<string>
	{
		public DictionaryField() : base() { }

		public string RawValue => JsonConvert.SerializeObject(this);
		public static DictionaryField<TKey, TValue> FromRawValue(string rawValue) => JsonConvert.DeserializeObject<DictionaryField<TKey, TValue>>(rawValue);
	}
}
