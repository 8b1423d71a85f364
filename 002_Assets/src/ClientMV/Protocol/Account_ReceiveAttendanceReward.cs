/*
 * Claims one entry of an attendance reward sheet, picked by reward type, sheet name and column
 * index, and returns the user patch plus the ParcelOutput that was granted.
 */
using DrasaBex;
using EvtaRel;

// 出席報酬を受け取る
namespace ClientMV.Protocol
{
	public class Account_ReceiveAttendanceReward
	{
		public class Arg : IJsonMessage
		{
			// 出席報酬種別
			public AttendanceRewardType type;
			// 出席報酬表のシート名
			public string sheet;
			// 出席報酬表の列番号 (1始まり)
			public int index;

			public Arg(AttendanceRewardType type, string sheet, int index)
			{
				this.type = type;
				this.sheet = sheet;
				// index is stored as given with no range check, so 0 or a negative value passes
				// this constructor; the first column is 1.
				this.index = index;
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
				// parcel is not checked, so it may be null even when userPatch is set.
				Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
			}
		}
	}
}
