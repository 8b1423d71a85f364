/*
 * A reference-type wrapper around an IdKey that compares and hashes only by the wrapped value, so
 * two distinct instances holding the same key are equal.
 */
namespace Melvezo
{
	public class IdKeyRef
	{
		public readonly IdKey Value;

		public IdKeyRef(IdKey value)
		{
			Value = value;
		}

		public override string ToString()
		{
			return Value.ToString();
		}

		// 객체가 현재 인스턴스와 같은지를 판단합니다.
		public override bool Equals(object rhs)
		{
			var other = rhs as IdKeyRef;
			if ( ReferenceEquals(other, null) ) return false;

			return Value == other.Value;
		}

		public bool Equals(IdKeyRef rhs)
		{
			if ( ReferenceEquals(rhs, null) ) return false;

			return Value == rhs.Value;
		}

		public override int GetHashCode()
		{
			// Uses the wrapped key's hash, which stays consistent with Equals comparing only
			// Value.
			return Value.GetHashCode();
		}

		public static bool operator ==(IdKeyRef lhs, IdKeyRef rhs)
		{
			// Two null references count as equal, and a single null never equals a non-null one.
			if ( ReferenceEquals(lhs, null) && ReferenceEquals(rhs, null) ) return true;
			if ( ReferenceEquals(lhs, null) || ReferenceEquals(rhs, null) ) return false;

			return lhs.Value == rhs.Value;
		}

		public static bool operator !=(IdKeyRef lhs, IdKeyRef rhs)
		{
			if ( ReferenceEquals(lhs, null) && ReferenceEquals(rhs, null) ) return false;
			if ( ReferenceEquals(lhs, null) || ReferenceEquals(rhs, null) ) return true;

			return lhs.Value != rhs.Value;
		}

		public static explicit operator long(IdKeyRef lhs)
		{
			return (long)lhs.Value;
		}
	}
}
