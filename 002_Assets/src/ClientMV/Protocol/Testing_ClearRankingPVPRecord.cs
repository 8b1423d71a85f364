/*
 * Test-only request that resets ranking PVP win and loss counts to zero, returning a user patch
 * that is not checked for null.
 */
using DrasaBex;

// [TESTING] 格闘ランキング対人戦の勝負数(Win/Lose)を0にリセットする
namespace ClientMV.Protocol
{
	public class Testing_ClearRankingPVPRecord
	{
		public class Arg : IJsonMessage
		{

			public Arg()
			{
			}
		}

		public class Ret : IJsonMessage
		{
			// ユーザーパッチ
			public DocumentPatch userPatch;

			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
			}
		}
	}
}
