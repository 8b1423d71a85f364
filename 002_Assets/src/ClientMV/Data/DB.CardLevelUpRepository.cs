/*
 * Holds the DB's CardLevelUpRepository, set only by CreateCardLevelUpRepository to a new instance.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static CardLevelUpRepository CardLevelUpRepository { get; private set; }

		static partial void CreateCardLevelUpRepository()
		{
			CardLevelUpRepository = new CardLevelUpRepository();
		}
	}
}
