/*
 * Test-only request that adds to the ranking arena loss count, with an empty Arg and a Ret whose
 * user patch is checked for null.
 */
using DrasaBex;

// [TESTING] 格闘ランキング天下一武道会の敗北回数を増やす
namespace ClientMV.Protocol
{
	public class Testing_IncreaseRankingArenaLose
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
