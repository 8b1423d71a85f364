/*
 * Test-only request that sets the challenge daily win count to the given int, which is stored
 * without any range check.
 */
using DrasaBex;

// [TESTING] 格闘チャレンジのデイリー勝利数をセットする
namespace ClientMV.Protocol
{
	public class Testing_SetChallengeDailyWinCount
	{
		public class Arg : IJsonMessage
		{
			// デイリー勝利数
			public int winCount;

			public Arg(int winCount)
			{
				this.winCount = winCount;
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
