/*
 * Test-only request that forces the given account into a guild and returns table resync data
 * instead of a user patch.
 */
using DrasaBex;

// [TESTING] ギルドに強制加入させる
namespace ClientMV.Protocol
{
	public class Testing_ForceJoinGuild
	{
		public class Arg : IJsonMessage
		{
			// アカウントID
			public string account;

			public Arg(string account)
			{
				this.account = account;
				Assert.IsNotNull(account, "must not be null: account string");
			}
		}

		public class Ret : IJsonMessage
		{
			// リソースリスト (DocumentTableResync の destructive を利用してローカルのテーブルとマージする)
			public DocumentTableResync resyncList;

			/// <summary>
			/// Despite its name, resyncList holds a single DocumentTableResync, not a list, and it
			/// must be non-null.
			/// </summary>
			public Ret(DocumentTableResync resyncList)
			{
				this.resyncList = resyncList;
				Assert.IsNotNull(resyncList, "must not be null: resyncList DocumentTableResync");
			}
		}
	}
}
