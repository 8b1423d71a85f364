/*
 * Holds the DB's CardDataRepository, set only by CreateCardDataRepository to a new instance.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static CardDataRepository CardDataRepository { get; private set; }

		static partial void CreateCardDataRepository()
		{
			CardDataRepository = new CardDataRepository();
		}
	}
}
