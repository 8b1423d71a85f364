/*
 * Holds the DB's AllOutAttackSequenceDataRepository from ClientMV.DuelScene, which only its Create
 * method assigns, as a new instance.
 */
using ClientMV.DuelScene;

namespace ClientMV.Data
{
	public static partial class DB
	{
		public static AllOutAttackSequenceDataRepository AllOutAttackSequenceDataRepository { get; private set; }

		static partial void CreateAllOutAttackSequenceDataRepository()
		{
			AllOutAttackSequenceDataRepository = new AllOutAttackSequenceDataRepository();
		}
	}
}
