/*
 * Wraps a long as an identifier whose equality, ordering, hash and string form all come from the
 * raw number. Invalid is the key with raw 0.
 */
namespace Melvezo
{
	public struct IdKey : System.IEquatable<IdKey>
	{
		public static readonly IdKey Invalid = new IdKey(0L);

		readonly long raw;

		public IdKey(long value)
		{
			raw = value;
		}

		public override string ToString()
		{
			return raw.ToString();
		}

		// 객체가 현재 인스턴스와 같은지를 판단합니다.
		public override bool Equals(object rhs)
		{
			if ( rhs == null ) return false;
			// Only an exact boxed IdKey can match. Any other type, even a long holding the same
			// number, compares unequal.
			if ( rhs.GetType() != typeof (IdKey) ) return false;
			return this == (IdKey)rhs;
		}

		public bool Equals(IdKey rhs)
		{
			return raw == rhs.raw;
		}

		public override int GetHashCode()
		{
			// Folds the two 32-bit halves with XOR. For raw 4294967297 both halves are 1, so the
			// hash is 0.
			var high = (int)(raw >> 32);
			var low = (int)raw;
			return high ^ low;
		}

		public static IdKey From(string str)
		{
			long value;
			// Text that doesn't parse returns Invalid, so From("abc") equals From("0").
			if ( long.TryParse(str, out value) )
			{
				return new IdKey(value);
			}

			return Invalid;
		}

		// 등호(==) 연산을 정의한다
		// GetHashCode()는 반드시 재정의되어야 한다. 형변환할거면 하나만 했어야지.. 쩝
		public static bool operator ==(IdKey lhs, IdKey rhs)
		{
			return lhs.raw == rhs.raw;
		}

		// 부등호(!=) 연산을 정의한다
		public static bool operator !=(IdKey lhs, IdKey rhs)
		{
			return lhs.raw != rhs.raw;
		}

		public static bool operator <(IdKey lhs, IdKey rhs)
		{
			return lhs.raw < rhs.raw;
		}

		public static bool operator >(IdKey lhs, IdKey rhs)
		{
			return lhs.raw > rhs.raw;
		}

		public static bool operator <=(IdKey lhs, IdKey rhs)
		{
			return lhs.raw <= rhs.raw;
		}

		public static bool operator >=(IdKey lhs, IdKey rhs)
		{
			return lhs.raw >= rhs.raw;
		}

		public static explicit operator long(IdKey lhs)
		{
			return lhs.raw;
		}
	}
}
