/*
 * Test-only request that adds bonus tickets for the booster pack named by key; the reply has only
 * the user patch, with no ParcelOutput, since the tickets are not used.
 */
using DrasaBex;

// [TESTING] ブースターパックのボーナスチケットを増やす
namespace ClientMV.Protocol
{
	public class Testing_AddBoosterTicket
	{
		public class Arg : IJsonMessage
		{
			// ブースターパック
			public string boosterPackKey;

			public Arg(string boosterPackKey)
			{
				this.boosterPackKey = boosterPackKey;
				Assert.IsNotNull(boosterPackKey, "must not be null: boosterPackKey string");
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
