/*
 * Holds the DB's InitialDeckDataRepository, which only CreateInitialDeckDataRepository assigns, as
 * a new instance.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static InitialDeckDataRepository InitialDeckDataRepository { get; private set; }

		static partial void CreateInitialDeckDataRepository()
		{
			InitialDeckDataRepository = new InitialDeckDataRepository();
		}
	}
}
