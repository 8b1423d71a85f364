/*
 * Holds the ShopItemDataRepository instance that PostAssetBundleInit creates; it is null before
 * that call.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static ShopItemDataRepository ShopItemDataRepository { get; private set; }

		static partial void CreateShopItemDataRepository()
		{
			ShopItemDataRepository = new ShopItemDataRepository();
		}
	}
}
