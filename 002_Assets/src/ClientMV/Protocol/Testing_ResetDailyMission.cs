/*
 * Test-only request that resets daily missions, with an empty Arg and a Ret whose patch is stored
 * without a null check.
 */
using DrasaBex;

// [TESTING] デイリーミッションをリセットする
namespace ClientMV.Protocol
{
	public class Testing_ResetDailyMission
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
