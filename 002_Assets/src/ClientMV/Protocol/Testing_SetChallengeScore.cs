/*
 * Test-only request that sets the challenge score to an unchecked int and returns a user patch.
 */
using DrasaBex;

// [TESTING] 格闘チャレンジの点数をセットする
namespace ClientMV.Protocol
{
	public class Testing_SetChallengeScore
	{
		public class Arg : IJsonMessage
		{
			// 点数
			public int score;

			public Arg(int score)
			{
				this.score = score;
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
