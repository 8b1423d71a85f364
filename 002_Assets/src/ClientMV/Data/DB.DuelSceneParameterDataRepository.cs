/*
 * Holds the DB's DuelSceneParameterDataRepository, which only
 * CreateDuelSceneParameterDataRepository assigns, as a fresh new instance.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static DuelSceneParameterDataRepository DuelSceneParameterDataRepository { get; private set; }

		static partial void CreateDuelSceneParameterDataRepository()
		{
			DuelSceneParameterDataRepository = new DuelSceneParameterDataRepository();
		}
	}
}
