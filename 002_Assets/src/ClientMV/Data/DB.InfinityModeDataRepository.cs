/*
 * Holds the DB's InfinityModeDataRepository, which only CreateInfinityModeDataRepository assigns,
 * as a new instance.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static InfinityModeDataRepository InfinityModeDataRepository { get; private set; }

		static partial void CreateInfinityModeDataRepository()
		{
			InfinityModeDataRepository = new InfinityModeDataRepository();
		}
	}
}
