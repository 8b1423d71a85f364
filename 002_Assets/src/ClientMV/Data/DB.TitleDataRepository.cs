/*
 * Holds the TitleDataRepository instance that PostAssetBundleInit creates; it is null before that
 * call.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static TitleDataRepository TitleDataRepository { get; private set; }

		static partial void CreateTitleDataRepository()
		{
			TitleDataRepository = new TitleDataRepository();
		}
	}
}
