/*
 * Pools TokenFilter objects: Despawn stacks them, and a spawn reuses the most recently returned
 * one, overwriting its Value.
 */
using System.Collections.Generic;


namespace Melvezo
{
	public class TokenFilterBag
	{
		private int seed;

		private List<TokenFilter> tokens = new List<TokenFilter>();


		public TokenFilterBag(int seed_ = 0)
		{
			seed = seed_;
		}

		public void SetSeed(int seed_)
		{
			seed = seed_;
		}


		// Get a new token.
		public TokenFilter SpawnNew()
		{
			// Pre-increments, so seed 0 gives tokens 1, 2, 3 and so on.
			return SpawnExplicit( ++seed );
		}

		// Get a new token.
		public TokenFilter SpawnExplicit( int value )
		{
			TokenFilter t;
			if ( tokens.Count > 0 )
			{
				t = tokens.RemoveLast();
				t.Value = value;
			}
			else
			{
				t = new TokenFilter( value );
			}
			return t;
		}


		// Returns token.
		public void Despawn( TokenFilter t )
		{
			tokens.Add( t );
		}
	}
}
