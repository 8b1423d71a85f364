/*
 * Holds the DB's CutsceneDataRepository, set only by CreateCutsceneDataRepository to a new
 * instance.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static CutsceneDataRepository CutsceneDataRepository { get; private set; }

		static partial void CreateCutsceneDataRepository()
		{
			CutsceneDataRepository = new CutsceneDataRepository();
		}
	}
}
