/*
 * Claims the reward for completing a whole attendance sheet, named by reward type and sheet in
 * Arg; Ret returns the user's DocumentPatch and the ParcelOutput of what was granted.
 */
using DrasaBex;
using EvtaRel;

// 出席報酬全完了報酬を受け取る
namespace ClientMV.Protocol
{
	public class Account_ReceiveAttendanceCompleteReward
	{
		public class Arg : IJsonMessage
		{
			/// <summary>
			/// Names the attendance reward type; unlike the single-reward request, no column index
			/// is sent.
			/// </summary>
			public AttendanceRewardType type;
			// 出席報酬表のシート名
			public string sheet;

			public Arg(AttendanceRewardType type, string sheet)
			{
				this.type = type;
				this.sheet = sheet;
				Assert.IsNotNull(type, "must not be null: type AttendanceRewardType");
				Assert.IsNotNull(sheet, "must not be null: sheet string");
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
				// Only userPatch is checked, so a reply with a null parcel passes this constructor
				// and readers should test it before use.
				Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
			}
		}
	}
}
