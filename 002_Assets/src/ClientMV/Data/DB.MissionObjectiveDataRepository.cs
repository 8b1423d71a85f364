/*
 * Holds the DB's MissionObjectiveDataRepository, which only CreateMissionObjectiveDataRepository
 * assigns, as a fresh new instance.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static MissionObjectiveDataRepository MissionObjectiveDataRepository { get; private set; }

		static partial void CreateMissionObjectiveDataRepository()
		{
			MissionObjectiveDataRepository = new MissionObjectiveDataRepository();
		}
	}
}
