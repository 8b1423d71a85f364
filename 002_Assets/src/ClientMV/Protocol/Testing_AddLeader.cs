/*
 * Test-only request that adds one leader by name and returns a user patch; the name is checked for
 * null, but the returned patch is not.
 */
using DrasaBex;

// [TESTING] リーダーを追加する
namespace ClientMV.Protocol
{
	public class Testing_AddLeader
	{
		public class Arg : IJsonMessage
		{
			// リーダー名
			public string leaderName;

			public Arg(string leaderName)
			{
				this.leaderName = leaderName;
				Assert.IsNotNull(leaderName, "must not be null: leaderName string");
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
