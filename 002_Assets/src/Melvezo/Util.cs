/*
 * Swaps the two variables' values through one temporary copy.
 */
namespace Melvezo
{
	public static class Util
	{
		public static void Swap<T>(ref T a, ref T b)
		{
			T temp = a;
			a = b;
			b = temp;
		}
	}
}
