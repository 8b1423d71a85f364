/*
 * Holds the DB's CardRarityDataRepository, which only CreateCardRarityDataRepository assigns, as a
 * new instance.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static CardRarityDataRepository CardRarityDataRepository { get; private set; }

		static partial void CreateCardRarityDataRepository()
		{
			CardRarityDataRepository = new CardRarityDataRepository();
		}
	}
}
