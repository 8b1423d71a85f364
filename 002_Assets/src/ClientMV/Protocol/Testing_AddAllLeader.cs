/*
 * Test-only request with an empty Arg that returns a user patch, which this Ret stores without a
 * null check.
 */
using DrasaBex;

// [TESTING] 全てのリーダーを獲得した状態にする
namespace ClientMV.Protocol
{
	public class Testing_AddAllLeader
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
