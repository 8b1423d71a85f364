/*
 * Holds the SynergyIconDataRepository instance that PostAssetBundleInit creates; it is null before
 * that call runs.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static SynergyIconDataRepository SynergyIconDataRepository { get; private set; }

		static partial void CreateSynergyIconDataRepository()
		{
			SynergyIconDataRepository = new SynergyIconDataRepository();
		}
	}
}
