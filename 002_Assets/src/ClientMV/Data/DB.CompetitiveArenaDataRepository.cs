/*
 * Holds the DB's CompetitiveArenaDataRepository, which only CreateCompetitiveArenaDataRepository
 * assigns, as a fresh new instance.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static CompetitiveArenaDataRepository CompetitiveArenaDataRepository { get; private set; }

		static partial void CreateCompetitiveArenaDataRepository()
		{
			CompetitiveArenaDataRepository = new CompetitiveArenaDataRepository();
		}
	}
}
