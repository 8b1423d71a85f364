/*
 * Holds the DB's AllOutAttackFormationRepository from ClientMV.DuelScene, set only by
 * CreateAllOutAttackFormationRepository to a new instance.
 */
using ClientMV.DuelScene;

namespace ClientMV.Data
{
	public static partial class DB
	{
		public static AllOutAttackFormationRepository AllOutAttackFormationRepository { get; private set; }

		static partial void CreateAllOutAttackFormationRepository()
		{
			AllOutAttackFormationRepository = new AllOutAttackFormationRepository();
		}
	}
}
