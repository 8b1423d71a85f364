/*
 * Holds the DB's EventQuestDataRepository, which only CreateEventQuestDataRepository assigns, as a
 * new instance.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static EventQuestDataRepository EventQuestDataRepository { get; private set; }

		static partial void CreateEventQuestDataRepository()
		{
			EventQuestDataRepository = new EventQuestDataRepository();
		}
	}
}
