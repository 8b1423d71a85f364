/*
 * Test-only request that adds to the ranking PVP win count; the Arg is empty, and Ret's user patch
 * is checked for null.
 */
using DrasaBex;

// [TESTING] 格闘ランキング対人戦の勝利回数を増やす
namespace ClientMV.Protocol
{
	public class Testing_IncreaseRankingPVPWin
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
				Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
			}
		}
	}
}
