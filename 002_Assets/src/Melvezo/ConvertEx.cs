using System;
using System.Globalization;

namespace Melvezo
{
	/// <summary>
	/// 값과 문자열 사이의 변환(KeyDataComponent 가 컴포넌트 멤버 값을 문자열로 저장하고 되돌립니다). 문화권에 상관없이 씁니다.
	/// </summary>
	public static class ConvertEx
	{
		public static string ToString(object obj)
		{
			if (obj == null)
				return string.Empty;

			IFormattable formattable = obj as IFormattable;
			if (formattable != null && !(obj is Enum))
				return formattable.ToString(null, CultureInfo.InvariantCulture);

			return obj.ToString();
		}

		// 바꿀 수 없는 문자열이나 형식이면 null 입니다.
		public static object ToType(Type type, string str)
		{
			if (type == typeof(string))
				return str;

			try
			{
				if (type.IsEnum)
					return Enum.Parse(type, str, true);

				if (typeof(IConvertible).IsAssignableFrom(type))
					return Convert.ChangeType(str, type, CultureInfo.InvariantCulture);
			}
			catch (Exception e)
			{
				UnityEngine.Debug.Log("ConvertEx.ToType(): Cannot convert \"" + str + "\" to " + type.Name + ": " + e.Message);
				return null;
			}

			UnityEngine.Debug.Log("ConvertEx.ToType(): Unsupported type: " + type.Name);
			return null;
		}
	}
}
