/*
 * Holds the TutorialDataRepository instance that PostAssetBundleInit creates; it is null before
 * that call.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static TutorialDataRepository TutorialDataRepository { get; private set; }

		static partial void CreateTutorialDataRepository()
		{
			TutorialDataRepository = new TutorialDataRepository();
		}
	}
}
