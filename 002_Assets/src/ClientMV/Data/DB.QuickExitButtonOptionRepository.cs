/*
 * Holds the QuickExitButtonOptionRepository instance that PostAssetBundleInit creates. It stays
 * null until that call runs.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static QuickExitButtonOptionRepository QuickExitButtonOptionRepository { get; private set; }

		static partial void CreateQuickExitButtonOptionRepository()
		{
			QuickExitButtonOptionRepository = new QuickExitButtonOptionRepository();
		}
	}
}
