/*
 * Holds the DB's AdvancedArenaDataRepository, which only CreateAdvancedArenaDataRepository
 * assigns, as a new instance.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static AdvancedArenaDataRepository AdvancedArenaDataRepository { get; private set; }

		static partial void CreateAdvancedArenaDataRepository()
		{
			AdvancedArenaDataRepository = new AdvancedArenaDataRepository();
		}
	}
}
