/*
 * Holds the DB's AIDataRepository, set only by CreateAIDataRepository to a new instance.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static AIDataRepository AIDataRepository { get; private set; }

		static partial void CreateAIDataRepository()
		{
			AIDataRepository = new AIDataRepository();
		}
	}
}
