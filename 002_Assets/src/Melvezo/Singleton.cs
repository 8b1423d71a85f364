namespace Melvezo
{
	/// <summary>
	/// 처음 쓸 때 만들어지는 하나뿐인 인스턴스.
	/// </summary>
	public abstract class Singleton<T> where T : Singleton<T>, new()
	{
		private static T single;

		public static T Single
		{
			get
			{
				if (single == null)
				{
					single = new T();
				}
				return single;
			}
		}
	}
}
