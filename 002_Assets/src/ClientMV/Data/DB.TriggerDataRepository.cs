/*
 * Holds the TriggerDataRepository instance that PostAssetBundleInit creates; it is null before
 * that call.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static TriggerDataRepository TriggerDataRepository { get; private set; }

		static partial void CreateTriggerDataRepository()
		{
			TriggerDataRepository = new TriggerDataRepository();
		}
	}
}
