/*
 * Holds the DB's LeaderSpeechDataRepository, which only CreateLeaderSpeechDataRepository assigns,
 * as a new instance.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static LeaderSpeechDataRepository LeaderSpeechDataRepository { get; private set; }

		static partial void CreateLeaderSpeechDataRepository()
		{
			LeaderSpeechDataRepository = new LeaderSpeechDataRepository();
		}
	}
}
