/*
 * Holds the ServerContantsRepository instance that PostAssetBundleInit creates; it is null before
 * that call runs.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static ServerContantsRepository ServerContantsRepository { get; private set; }

		static partial void CreateServerContantsRepository()
		{
			ServerContantsRepository = new ServerContantsRepository();
		}
	}
}
