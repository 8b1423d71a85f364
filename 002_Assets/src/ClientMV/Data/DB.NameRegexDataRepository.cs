/*
 * Holds the NameRegexDataRepository instance that PostAssetBundleInit creates; it is null before
 * that call.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static NameRegexDataRepository NameRegexDataRepository { get; private set; }

		static partial void CreateNameRegexDataRepository()
		{
			NameRegexDataRepository = new NameRegexDataRepository();
		}
	}
}
