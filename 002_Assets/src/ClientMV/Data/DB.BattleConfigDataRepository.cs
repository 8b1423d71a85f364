/*
 * Holds the DB's BattleConfigDataRepository, which only CreateBattleConfigDataRepository assigns,
 * as a new instance.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static BattleConfigDataRepository BattleConfigDataRepository { get; private set; }

		static partial void CreateBattleConfigDataRepository()
		{
			BattleConfigDataRepository = new BattleConfigDataRepository();
		}
	}
}
