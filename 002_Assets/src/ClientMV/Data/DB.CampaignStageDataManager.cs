/*
 * Holds the DB's CampaignStageDataManager, which only CreateCampaignStageDataManager assigns, as a
 * new instance.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static CampaignStageDataManager CampaignStageDataManager { get; private set; }

		static partial void CreateCampaignStageDataManager()
		{
			CampaignStageDataManager = new CampaignStageDataManager();
		}
	}
}
