// Stands in for the Unity engine: UnityEngine.Random, a seeded generator shared by the game.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random generator = new System.Random();

		/// <summary>
		/// A seed here yields other numbers than Unity's.
		/// </summary>
		public static void InitState(int seed) { generator = new System.Random(seed); }

		public static float value => (float)generator.NextDouble();

		/// <summary>Between min and max, both inclusive.</summary>
		public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)generator.NextDouble() * (maxInclusive - minInclusive);

		/// <summary>From min inclusive to max exclusive; min when they are equal.</summary>
		public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : generator.Next(minInclusive, maxExclusive);
	}
}
