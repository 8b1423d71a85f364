using System;
using System.Collections.Generic;
using System.Reflection;

namespace Melvezo
{
	/// <summary>
	/// 어셈블리의 타입을 한 번 훑어, 등록된 기반 타입(클래스/인터페이스)을 구현한 타입과 등록된 속성을 가진 타입을 모아 둡니다.
	/// 리플렉션을 다시 하지 않도록 캐싱합니다.
	/// </summary>
	public class AssemblyCatalog
	{
		private readonly Dictionary<Type, List<Type>> implementedTypes = new Dictionary<Type, List<Type>>();
		private readonly Dictionary<Type, List<Type>> attributedTypes = new Dictionary<Type, List<Type>>();
		private readonly HashSet<Assembly> parsed = new HashSet<Assembly>();

		public void Add<T>()
		{
			if (!implementedTypes.ContainsKey(typeof(T)))
			{
				implementedTypes.Add(typeof(T), new List<Type>());
			}
		}

		public void AddAttribute<T>() where T : Attribute
		{
			if (!attributedTypes.ContainsKey(typeof(T)))
			{
				attributedTypes.Add(typeof(T), new List<Type>());
			}
		}

		public void Parse(Assembly assembly)
		{
			if (!parsed.Add(assembly))
			{
				return;
			}

			Type[] types;
			try
			{
				types = assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				types = Array.FindAll(e.Types, t => t != null);
			}

			foreach (Type type in types)
			{
				foreach (var pair in implementedTypes)
				{
					if (type != pair.Key && !type.IsAbstract && !type.IsInterface && pair.Key.IsAssignableFrom(type))
					{
						pair.Value.Add(type);
					}
				}

				foreach (var pair in attributedTypes)
				{
					if (type.IsDefined(pair.Key, false))
					{
						pair.Value.Add(type);
					}
				}
			}
		}

		/// <summary>
		/// T 를 구현하거나 상속한 (추상이 아닌) 타입들.
		/// </summary>
		public IEnumerable<Type> Find<T>()
		{
			return implementedTypes.GetOrDefault(typeof(T)) ?? new List<Type>();
		}

		/// <summary>
		/// T 속성을 가진 타입들.
		/// </summary>
		public IEnumerable<Type> FindAttribute<T>() where T : Attribute
		{
			return attributedTypes.GetOrDefault(typeof(T)) ?? new List<Type>();
		}

		public void Clear()
		{
			implementedTypes.Clear();
			attributedTypes.Clear();
			parsed.Clear();
		}
	}
}
