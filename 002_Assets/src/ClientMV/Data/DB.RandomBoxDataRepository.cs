/*
 * Holds the RandomBoxDataRepository instance that PostAssetBundleInit creates; it is null before
 * that call.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static RandomBoxDataRepository RandomBoxDataRepository { get; private set; }

		static partial void CreateRandomBoxDataRepository()
		{
			RandomBoxDataRepository = new RandomBoxDataRepository();
		}
	}
}
