/*
 * True when the array is null or has zero length.
 */
namespace Melvezo
{
	public static class ArrayExtMethod
	{
		public static bool IsNullOrEmpty<T>(T[] array)
		{
			return array == null || array.Length == 0;
		}
	}
}
