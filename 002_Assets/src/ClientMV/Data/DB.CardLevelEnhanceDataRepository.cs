/*
 * Holds the DB's CardLevelEnhanceDataRepository, which only CreateCardLevelEnhanceDataRepository
 * assigns, as a fresh new instance.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static CardLevelEnhanceDataRepository CardLevelEnhanceDataRepository { get; private set; }

		static partial void CreateCardLevelEnhanceDataRepository()
		{
			CardLevelEnhanceDataRepository = new CardLevelEnhanceDataRepository();
		}
	}
}
