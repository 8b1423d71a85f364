namespace EvtaRel
{
	public static class EnumImplExtMethod
	{
		/// <summary> 문자열 값으로 EnumImpl 값을 찾습니다 (EnumImpl&lt;T&gt;.FromRawValue 와 같습니다) </summary>
		public static T FromRawValue<T>(this string rawValue) where T : EnumImpl<T>
		{
			return EnumImpl<T>.FromRawValue(rawValue);
		}
	}
}
