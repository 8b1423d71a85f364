/*
 * Wraps an int in a reference type with value equality: two distinct tokens with the same Value
 * are equal under Equals and ==, and hash to Value itself.
 */
namespace Melvezo
{
	/// <summary>
	/// Mutable token wrapping an integer value.
	/// </summary>
	public class TokenFilter
	{
		/// <summary>
		/// Mutable and used as the hash code, so changing it while the token sits in a hashed
		/// collection makes it unfindable there.
		/// </summary>
		public int Value;

		public TokenFilter (int value)
		{
			Value = value;
		}
		public override string ToString()
		{
			return Value.ToString ();
		}

		public override bool Equals (object rhs)
		{
			TokenFilter other = rhs as TokenFilter;
			if ((object)other == null)
				return false;

			return Value == other.Value;
		}

		public bool Equals (TokenFilter rhs)
		{
			if ((object)rhs == null)
				return false;

			return Value == rhs.Value;
		}

		public override int GetHashCode ()
		{
			return Value;
		}
    
		/// <summary>
		/// Casts to object so the null checks don't recurse into this operator; two nulls compare
		/// equal.
		/// </summary>
		public static bool operator == (TokenFilter lhs, TokenFilter rhs)
		{
			if ((object)lhs == null && (object)rhs == null)
				return true;

			if ((object)lhs == null || (object)rhs == null)
				return false;

			return lhs.Value == rhs.Value;
		}

		public static bool operator != (TokenFilter lhs, TokenFilter rhs)
		{
			if ((object)lhs == null && (object)rhs == null)
				return false;

			if ((object)lhs == null || (object)rhs == null)
				return true;

			return !(lhs.Value == rhs.Value);
		}

		public static explicit operator int(TokenFilter lhs)
		{
			return lhs.Value;
		}
	}
}
