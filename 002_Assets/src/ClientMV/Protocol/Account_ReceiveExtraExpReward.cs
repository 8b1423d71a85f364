/*
 * Claims an extra experience reward with an empty Arg; Ret carries the user patch and the granted
 * ParcelOutput, of which only userPatch is checked for null.
 */
using DrasaBex;
using EvtaRel;

// 追加で経験値報酬を受け取る
namespace ClientMV.Protocol
{
	public class Account_ReceiveExtraExpReward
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
			// 差分（付与された分）
			public ParcelOutput parcel;

			public Ret(DocumentPatch userPatch, ParcelOutput parcel)
			{
				this.userPatch = userPatch;
				this.parcel = parcel;
				Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
			}
		}
	}
}
