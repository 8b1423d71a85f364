/*
 * Holds the DB's BlitzTrialDataManager, set only by CreateBlitzTrialDataManager to a new instance.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static BlitzTrialDataManager BlitzTrialDataManager { get; private set; }

		static partial void CreateBlitzTrialDataManager()
		{
			BlitzTrialDataManager = new BlitzTrialDataManager();
		}
	}
}
