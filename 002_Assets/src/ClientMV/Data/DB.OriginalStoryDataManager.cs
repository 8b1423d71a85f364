/*
 * Holds the OriginalStoryDataManager instance that PostAssetBundleInit creates; it is null before
 * that call runs.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static OriginalStoryDataManager OriginalStoryDataManager { get; private set; }

		static partial void CreateOriginalStoryDataManager()
		{
			OriginalStoryDataManager = new OriginalStoryDataManager();
		}
	}
}
