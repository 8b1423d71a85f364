using System;
using System.Collections.Generic;

namespace Melvezo
{
	/// <summary>
	/// 열거형 키를 가진 Dictionary. Json 에서는 열거형 이름을 키로 읽고 쓴다.
	/// </summary>
	public class EnumDictionary<TKey, TValue> : Dictionary<TKey, TValue> where TKey : struct, Enum
	{
		public EnumDictionary()
		{
		}

		public EnumDictionary(IDictionary<TKey, TValue> dictionary)
			: base(dictionary)
		{
		}
	}
}
