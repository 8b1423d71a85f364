/*
 * Holds the DB's GuildDataRepository, set only by CreateGuildDataRepository to a new instance.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static GuildDataRepository GuildDataRepository { get; private set; }

		static partial void CreateGuildDataRepository()
		{
			GuildDataRepository = new GuildDataRepository();
		}
	}
}
