namespace ClientMV.Data
{
	public static partial class DB
	{
		public static global::MissionTargetDataRepository MissionTargetDataRepository { get; private set; }

		static partial void CreateMissionTargetDataRepository();

		static partial void CreateMissionTargetDataRepository()
		{
			MissionTargetDataRepository = new global::MissionTargetDataRepository();
		}
	}
}
