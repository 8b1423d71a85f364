
/*
 * Holds a mission's objective settings. Its nullable counts let the mission factories detect
 * missing values and log an error instead of building objectives.
 */
namespace ClientMV.StageFactory
{
	public class ObjectiveData
	{
		public ObjectiveData()
		{
		}

		public MissionType Type { get; set; }
		public string MissionClearKeyWord { get; set; }
		public int? MissionClearValue { get; set; }
		public int? MissionTurnCount { get; set; }
		public string MissionMainText { get; set; }
		public string MissionSubText { get; set; }
		public string MissionSuccessText { get; set; }
		public string MissionFailText { get; set; }
	}

}
