/*
 * Holds the ShopDataRepository instance that PostAssetBundleInit creates; it is null before that
 * call.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static ShopDataRepository ShopDataRepository { get; private set; }

		static partial void CreateShopDataRepository()
		{
			ShopDataRepository = new ShopDataRepository();
		}
	}
}
