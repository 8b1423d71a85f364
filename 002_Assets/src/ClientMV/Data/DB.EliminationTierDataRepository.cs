/*
 * Holds the DB's EliminationTierDataRepository, which only CreateEliminationTierDataRepository
 * assigns, as a fresh new instance.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static EliminationTierDataRepository EliminationTierDataRepository { get; private set; }

		static partial void CreateEliminationTierDataRepository()
		{
			EliminationTierDataRepository = new EliminationTierDataRepository();
		}
	}
}
