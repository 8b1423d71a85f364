/*
 * Test-only login that needs just an account ID, unlike Anonymous_LoginSession whose Arg carries
 * token, device and locale details; its Ret has the same six fields and the same null checks as
 * that reply.
 */
using System.Collections.Generic;
using DrasaBex;

// [TESTING] 匿名 ログインセッション
namespace ClientMV.Protocol
{
	public class TestingAnonymous_LoginSession
	{
		public class Arg : IJsonMessage
		{
			// アカウントID
			public string accountId;

			public Arg(string accountId)
			{
				this.accountId = accountId;
				Assert.IsNotNull(accountId, "must not be null: accountId string");
			}
		}

		public class Ret : IJsonMessage
		{
			// リソースリスト (DocumentTableResync の destructive を利用してローカルのテーブルとマージする)
			public List<DocumentTableResync> resyncList;
			// ユーザーID (nullの場合はユーザーが作成されていない)
			public long? userId;
			// ユーザー名
			public string userName;
			// PVP中フラグ
			public bool isInPVP;
			// PVP強制敗北フラグ
			public bool isForceLose;
			// ユーザー情報キャッシュデータ
			public Dictionary<long, UserCacheItem> userCaches;

			public Ret(List<DocumentTableResync> resyncList, long? userId, string userName, bool isInPVP, bool isForceLose, Dictionary<long, UserCacheItem> userCaches)
			{
				this.resyncList = resyncList;
				this.userId = userId;
				this.userName = userName;
				this.isInPVP = isInPVP;
				this.isForceLose = isForceLose;
				this.userCaches = userCaches;
				Assert.IsNotNull(resyncList, "must not be null: resyncList List<DocumentTableResync>");
				// userId and userName may be null as they are not checked, while resyncList and
				// userCaches must be set.
				Assert.IsNotNull(userCaches, "must not be null: userCaches Dictionary<long, UserCacheItem>");
			}
		}
	}
}
