/*
 * Holds the DB's BlitzArenaDataRepository, which only CreateBlitzArenaDataRepository assigns, as a
 * new instance.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static BlitzArenaDataRepository BlitzArenaDataRepository { get; private set; }

		static partial void CreateBlitzArenaDataRepository()
		{
			BlitzArenaDataRepository = new BlitzArenaDataRepository();
		}
	}
}
