/*
 * Hands out IdKeys from a SyncLong counter, which the constructor or SetSeed sets.
 */
namespace Melvezo
{
	public class IdKeyGenerator
	{
		public IdKeyGenerator(long seed = 0L)
		{
			Seed.Set(seed);
		}

		public SyncLong Seed = new SyncLong(0);

		public void SetSeed(long seed)
		{
			Seed.Set(seed);
		}

		public IdKey Generate()
		{
			return new IdKey(Seed.Increase());
		}
	}
}
