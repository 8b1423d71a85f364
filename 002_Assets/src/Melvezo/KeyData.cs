using System;
using System.Collections.Generic;

namespace Melvezo
{
	/// <summary>
	/// 프리팹 이름, 인스턴스 이름과 "경로/컴포넌트.멤버" 키마다의 값 목록(KeyDataComponent 가 게임오브젝트에 적용하고 읽어 들입니다).
	/// </summary>
	[Serializable]
	public class KeyData
	{
		[Serializable]
		public class KeyValue
		{
			public string Key;
			public string Value;
		}

		public string PrefabName;
		public string IsntanceName;
		public List<KeyValue> KeyValues = new List<KeyValue>();

		public KeyValue FindKeyValue(string key)
		{
			return KeyValues.Find(kv => kv.Key == key);
		}
	}
}
