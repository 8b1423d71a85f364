/*
 * Exposes the user's level and experience from the server's level row; both are 0 until that row
 * can be read. The level-up part treats a level of 0 as not yet loaded.
 */
using ClientMV.Protocol;
using Melvezo;
using SELRINOR.Network;

namespace ClientMV
{
	/// <summary>
	/// 유저의 레벨과 경험치. 서버 문서의 LevelAndExp 에서 읽습니다(로그인 전에는 0).
	/// </summary>
	public partial class UserLevelDataModule : Module
	{
		public int Level
		{
			get
			{
				LevelAndExpRow row = GetRow();
				return row == null ? 0 : row.level;
			}
		}

		public int Exp
		{
			get
			{
				LevelAndExpRow row = GetRow();
				return row == null ? 0 : row.exp;
			}
		}

		private static LevelAndExpRow GetRow()
		{
			ServerDataModule serverDataModule = ServerDataModule.GetInstance();
			// No module instance or no user yet means no row.
			if (serverDataModule == null || serverDataModule.User == null)
			{
				return null;
			}
			return serverDataModule.User.LevelAndExp.TryRead();
		}
	}
}
