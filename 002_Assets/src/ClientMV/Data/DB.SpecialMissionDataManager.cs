/*
 * Holds the SpecialMissionDataManager instance that PostAssetBundleInit creates; it is null before
 * that call runs.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static SpecialMissionDataManager SpecialMissionDataManager { get; private set; }

		static partial void CreateSpecialMissionDataManager()
		{
			SpecialMissionDataManager = new SpecialMissionDataManager();
		}
	}
}
