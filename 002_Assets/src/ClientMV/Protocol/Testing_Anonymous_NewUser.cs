/*
 * Test-only request that creates a user from an account key and returns table resync data together
 * with the new user ID and name.
 */
using System.Collections.Generic;
using DrasaBex;

// [TESTING] 匿名 新しいユーザーを作成する => 主にテスト用のクライアントで使用
namespace ClientMV.Protocol
{
	public class TestingAnonymous_NewUser
	{
		public class Arg : IJsonMessage
		{
			// account key
			public string accountKey;

			public Arg(string accountKey)
			{
				this.accountKey = accountKey;
				Assert.IsNotNull(accountKey, "must not be null: accountKey string");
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

			/// <summary>
			/// Only resyncList is checked; userId is nullable and userName unchecked, and this
			/// reply has no PVP flags or user caches, unlike the login replies.
			/// </summary>
			public Ret(List<DocumentTableResync> resyncList, long? userId, string userName)
			{
				this.resyncList = resyncList;
				this.userId = userId;
				this.userName = userName;
				Assert.IsNotNull(resyncList, "must not be null: resyncList List<DocumentTableResync>");
			}
		}
	}
}
