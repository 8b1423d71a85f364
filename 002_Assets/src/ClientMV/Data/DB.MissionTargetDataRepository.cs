/*
 * Holds the DB's MissionTargetDataRepository, which only CreateMissionTargetDataRepository
 * assigns, as a new instance.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static MissionTargetDataRepository MissionTargetDataRepository { get; private set; }

		static partial void CreateMissionTargetDataRepository()
		{
			MissionTargetDataRepository = new MissionTargetDataRepository();
		}
	}
}
