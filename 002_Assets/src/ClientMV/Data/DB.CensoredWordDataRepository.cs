/*
 * Holds the DB's CensoredWordDataRepository, which only CreateCensoredWordDataRepository assigns,
 * as a new instance.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static CensoredWordDataRepository CensoredWordDataRepository { get; private set; }

		static partial void CreateCensoredWordDataRepository()
		{
			CensoredWordDataRepository = new CensoredWordDataRepository();
		}
	}
}
