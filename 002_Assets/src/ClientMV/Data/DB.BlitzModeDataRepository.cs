/*
 * Holds the DB's BlitzModeDataRepository, set only by CreateBlitzModeDataRepository to a new
 * instance.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static BlitzModeDataRepository BlitzModeDataRepository { get; private set; }

		static partial void CreateBlitzModeDataRepository()
		{
			BlitzModeDataRepository = new BlitzModeDataRepository();
		}
	}
}
