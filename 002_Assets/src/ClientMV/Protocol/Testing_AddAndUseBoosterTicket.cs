/*
 * Test-only request that takes a booster pack key and returns both the user patch and the
 * ParcelOutput of what was granted.
 */
using DrasaBex;
using EvtaRel;

// [TESTING] ブースターパックのボーナスチケットを増やし、直ちに使用する
namespace ClientMV.Protocol
{
	public class Testing_AddAndUseBoosterTicket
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
			// 差分（付与された分）
			public ParcelOutput parcel;

			public Ret(DocumentPatch userPatch, ParcelOutput parcel)
			{
				this.userPatch = userPatch;
				this.parcel = parcel;
				Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
				// Unlike the attendance reward replies, parcel is checked here as well, so this
				// reply is expected to carry a granted parcel.
				Assert.IsNotNull(parcel, "must not be null: parcel ParcelOutput");
			}
		}
	}
}
