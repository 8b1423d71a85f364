/*
 * Holds the SubObjectiveDataRepository instance that PostAssetBundleInit creates; it is null
 * before that call runs.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static SubObjectiveDataRepository SubObjectiveDataRepository { get; private set; }

		static partial void CreateSubObjectiveDataRepository()
		{
			SubObjectiveDataRepository = new SubObjectiveDataRepository();
		}
	}
}
