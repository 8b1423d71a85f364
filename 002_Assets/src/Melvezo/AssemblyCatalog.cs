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
			Assembly = assembly;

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
			Assembly = null;
		}

		/// <summary>
		/// 이 카탈로그에서 찾지 못한 타입을 이어서 찾을 카탈로그.
		/// </summary>
		public AssemblyCatalog Forward;

		/// <summary>
		/// 마지막으로 훑은 어셈블리.
		/// </summary>
		public Assembly Assembly { get; private set; }

		/// <summary>
		/// 등록된 기반 타입별로, 구현한 타입들 (전체 이름 → 타입).
		/// </summary>
		public Dictionary<Type, Dictionary<string, Type>> ImplementedTypes
		{
			get
			{
				var result = new Dictionary<Type, Dictionary<string, Type>>();
				foreach (var pair in implementedTypes)
				{
					var byName = new Dictionary<string, Type>();
					foreach (Type type in pair.Value)
					{
						byName[type.FullName] = type;
					}
					result.Add(pair.Key, byName);
				}
				return result;
			}
		}

		/// <summary>
		/// T 를 구현한 타입 가운데 전체 이름이 fullName 인 것을 만듭니다. 없으면 Forward 에서, 거기도 없으면 null.
		/// </summary>
		public T Create<T>(string fullName) where T : class
		{
			List<Type> types = implementedTypes.GetOrDefault(typeof(T));
			Type found = (types != null) ? types.Find(t => t.FullName == fullName) : null;
			if (found == null)
			{
				return (Forward != null) ? Forward.Create<T>(fullName) : null;
			}
			return Activator.CreateInstance(found) as T;
		}
	}
}
