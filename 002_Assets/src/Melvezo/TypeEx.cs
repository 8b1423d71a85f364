using System;

namespace Melvezo
{
	public static class TypeEx
	{
		public static readonly Type[] ZERO_TYPE_ARRAY = new Type[0];

		public static readonly object[] ZERO_PARAMS_ARRAY = new object[0];

		/// <summary>
		/// List&lt;T&gt; 인지.
		/// </summary>
		public static bool IsList(this Type type)
		{
			return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>);
		}

		/// <summary>
		/// Nullable&lt;T&gt; 인지.
		/// </summary>
		public static bool IsNullable(this Type type)
		{
			return Nullable.GetUnderlyingType(type) != null;
		}

		/// <summary>
		/// 제네릭 정의 genericDef 로 만든 타입인지 (Dictionary&lt;int, string&gt;.IsGenericOf(typeof(Dictionary&lt;,&gt;))).
		/// </summary>
		public static bool IsGenericOf(this Type type, Type genericDef)
		{
			return type.IsGenericType && type.GetGenericTypeDefinition() == genericDef;
		}

		/// <summary>
		/// 자신이나 부모 타입 가운데 제네릭 정의 genericDef 로 만든 것이 있는지.
		/// </summary>
		public static bool IsSubclassOfGenericDef(this Type type, Type genericDef)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				if (t.IsGenericOf(genericDef))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 인자 없는 생성자(public 이 아니어도)로 인스턴스를 만듭니다.
		/// </summary>
		public static object InvokeDefaultConstructor(this Type type)
		{
			return Activator.CreateInstance(type, true);
		}
	}
}
