using System;
using System.Collections.Generic;

namespace Melvezo
{
	public static class TypeExtMethod
	{
		/// <summary>
		/// List&lt;T&gt; 인지.
		/// </summary>
		public static bool IsList(this Type type)
		{
			return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
		}

		/// <summary>
		/// 기본 생성자로 만듭니다(값 형식은 기본값).
		/// </summary>
		public static object InvokeDefaultConstructor(this Type type)
		{
			return Activator.CreateInstance(type);
		}
	}
}
