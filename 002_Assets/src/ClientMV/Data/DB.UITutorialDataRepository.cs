/*
 * Holds the UITutorialDataRepository instance that PostAssetBundleInit creates; it is null before
 * that call runs.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static UITutorialDataRepository UITutorialDataRepository { get; private set; }

		static partial void CreateUITutorialDataRepository()
		{
			UITutorialDataRepository = new UITutorialDataRepository();
		}
	}
}
