/*
 * Holds the SubQuestDataRepository instance that PostAssetBundleInit creates; it is null before
 * that call.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static SubQuestDataRepository SubQuestDataRepository { get; private set; }

		static partial void CreateSubQuestDataRepository()
		{
			SubQuestDataRepository = new SubQuestDataRepository();
		}
	}
}
