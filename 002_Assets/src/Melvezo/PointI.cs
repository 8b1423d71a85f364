/*
 * Integer 2D point with value equality. == compares both coordinates, and Equals and GetHashCode
 * follow it, so equal points hash alike and the type can serve as a dictionary or set key.
 */
namespace Melvezo
{
	public struct PointI
	{
		public static readonly PointI One = new PointI(1, 1);

		public int x;
		public int y;

		public int X => x;
		public int Y => y;

		public PointI(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		public static bool operator ==(PointI a, PointI b)
		{
			return a.x == b.x && a.y == b.y;
		}

		public static bool operator !=(PointI a, PointI b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return obj is PointI other && this == other;
		}

		public override int GetHashCode()
		{
			return (x * 397) ^ y;
		}
	}
}
