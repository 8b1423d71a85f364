/*
 * Holds the DB's LeaderDataRepository, set only by CreateLeaderDataRepository to a new instance.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static LeaderDataRepository LeaderDataRepository { get; private set; }

		static partial void CreateLeaderDataRepository()
		{
			LeaderDataRepository = new LeaderDataRepository();
		}
	}
}
