/*
 * Test-only request that resets the participation state of time-limited quests and returns an
 * unchecked user patch.
 */
using DrasaBex;

// [TESTING] 期間限定クエストの参加状態を強制リセットする
namespace ClientMV.Protocol
{
	public class Testing_ForceResetTrial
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
