/*
 * Holds the DB's EventModeDataRepository, set only by CreateEventModeDataRepository to a new
 * instance.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static EventModeDataRepository EventModeDataRepository { get; private set; }

		static partial void CreateEventModeDataRepository()
		{
			EventModeDataRepository = new EventModeDataRepository();
		}
	}
}
