/*
 * Base for string-valued enumerations. Each instance registers its raw string in a registry shared
 * by one T, and lookups return the registered instance or make a new one for an unknown string.
 * Equality and hashing use the raw string, not the reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace EvtaRel
{
	/// <summary>
	/// 문자열 값을 가진 열거형. 서버/데이터에서 새 값이 와도 읽을 수 있도록 모르는 값은 새 인스턴스로 등록한다.
	/// </summary>
	public abstract class EnumImpl<T> : DrasaBex.ICustomFieldType<string>, IEquatable<EnumImpl<T>> where T : EnumImpl<T>
	{
		/// <summary>
		/// The field is static in a generic class, so each T keeps its own separate registry.
		/// </summary>
		private static readonly Dictionary<string, T> values = new Dictionary<string, T>();

		protected EnumImpl(string name)
		{
			RawValue = name;
			lock (values)
			{
				// A duplicate name keeps the first instance; later ones still exist but are not
				// registered.
				if (values.ContainsKey(name) == false)
				{
					values.Add(name, (T)this);
				}
			}
		}

		public string RawValue { get; private set; }

		public static IEnumerable<T> Values
		{
			get
			{
				Init();
				lock (values)
				{
					return values.Values.ToList();
				}
			}
		}

		/// <summary>
		/// 정적 필드로 선언된 값들을 등록시킨다.
		/// </summary>
		public static void Init()
		{
			// Runs T's static constructor so its static readonly values are built and registered
			// before any lookup.
			RuntimeHelpers.RunClassConstructor(typeof(T).TypeHandle);
		}

		public static bool HasValue(string rawValue)
		{
			Init();
			lock (values)
			{
				return rawValue != null && values.ContainsKey(rawValue);
			}
		}

		public static T FromRawValue(string rawValue)
		{
			Init();
			lock (values)
			{
				T value;
				if (values.TryGetValue(rawValue, out value))
				{
					return value;
				}
			}
			// An unknown string creates a new T through its non-public constructor, which
			// registers it, so the next call finds it.
			return (T)Activator.CreateInstance(typeof(T), BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new object[] { rawValue }, null);
		}

		public bool Equals(EnumImpl<T> other)
		{
			return !ReferenceEquals(other, null) && RawValue == other.RawValue;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as EnumImpl<T>);
		}

		public override int GetHashCode()
		{
			return RawValue.GetHashCode();
		}

		public static bool operator ==(EnumImpl<T> x, EnumImpl<T> y)
		{
			return ReferenceEquals(x, null) ? ReferenceEquals(y, null) : x.Equals(y);
		}

		public static bool operator !=(EnumImpl<T> x, EnumImpl<T> y)
		{
			return !(x == y);
		}

		public override string ToString()
		{
			return RawValue;
		}
	}
}
