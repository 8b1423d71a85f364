/*
 * Holds the SynergyDataRepository instance that PostAssetBundleInit creates; it is null before
 * that call.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static SynergyDataRepository SynergyDataRepository { get; private set; }

		static partial void CreateSynergyDataRepository()
		{
			SynergyDataRepository = new SynergyDataRepository();
		}
	}
}
