/*
 * Holds the OperationDataManager instance that PostAssetBundleInit creates; it is null before that
 * call.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static OperationDataManager OperationDataManager { get; private set; }

		static partial void CreateOperationDataManager()
		{
			OperationDataManager = new OperationDataManager();
		}
	}
}
