/*
 * Holds the DB's BlitzChallengeDataRepository, which only CreateBlitzChallengeDataRepository
 * assigns, as a fresh new instance.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static BlitzChallengeDataRepository BlitzChallengeDataRepository { get; private set; }

		static partial void CreateBlitzChallengeDataRepository()
		{
			BlitzChallengeDataRepository = new BlitzChallengeDataRepository();
		}
	}
}
