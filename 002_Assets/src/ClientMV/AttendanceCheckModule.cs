using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV.Protocol;
using EvtaRel;
using Melvezo;
using ClientMV.UI.Modal;
using SELRINOR.Network;
using EpochDateBorder = EvtaRel.EpochDateBorder;

namespace ClientMV
{
	/// <summary>
	/// 출석 보상(주간, 월간). 유저 문서의 AttendanceReward 줄로 오늘 보상을 받았는지 알려 주고, 받지 않았으면 출석 팝업을 엽니다.
	/// 줄의 date 는 마지막으로 보상을 받은 날(BorderAttendance: 현지 시각 6시에 날이 바뀜)입니다.
	/// </summary>
	public class AttendanceCheckModule : Module
	{
		/// <summary> 출석 팝업의 탭이 바뀌었습니다: 그 탭의 보상 정보를 다시 보냅니다 </summary>
		public class RefreshCall : MessageBase
		{
			public bool IsWeekly;
		}

		/// <summary> 출석 체크가 열렸습니다(튜토리얼): 받을 보상이 있으면 팝업을 엽니다 </summary>
		public class AutoRewardCall : MessageBase
		{
		}

		[Injection]
		private ServerDataModule serverData;

		private readonly Dictionary<AttendanceRewardType, AttendanceRewardRow> rows = new Dictionary<AttendanceRewardType, AttendanceRewardRow>();

		public override void OnRegistered()
		{
			InitAttendanceData();
		}

		/// <summary> 유저 문서에서 출석 줄을 다시 읽습니다 </summary>
		public void InitAttendanceData()
		{
			rows.Clear();

			if (serverData == null || serverData.User == null)
			{
				return;
			}

			foreach (AttendanceRewardRow row in serverData.User.AttendanceReward.ReadAll())
			{
				rows[row.type] = row;
			}
		}

		public bool IsWeeklyRewardReceived()
		{
			return IsRewardReceived(AttendanceRewardType.Weekly);
		}

		public bool IsMonthlyRewardReceived()
		{
			return IsRewardReceived(AttendanceRewardType.Monthly);
		}

		public bool HasNotReceivedReward()
		{
			return IsWeeklyRewardReceived() == false || IsMonthlyRewardReceived() == false;
		}

		[Handler]
		private void OnHandle(RefreshCall msg)
		{
			InitAttendanceData();

			AttendanceRewardType type = msg.IsWeekly ? AttendanceRewardType.Weekly : AttendanceRewardType.Monthly;
			AttendanceRewardRow row;
			if (rows.TryGetValue(type, out row) == false)
			{
				return;
			}

			// 오늘의 칸: 오늘 받았으면 받은 칸, 아니면 그 다음 칸 (RequestReward 의 currentIndex)
			bool isReceive = IsRewardReceived(type);
			int currentIndex = isReceive ? row.index : row.index + 1;
			List<ClientMV.Data.AttendanceRewardData> list = msg.IsWeekly
				? ClientMV.Data.AttendanceRewardDataRepository.GetWeeklyDataList(row.sheet)
				: ClientMV.Data.AttendanceRewardDataRepository.GetMonthlyDataList(row.sheet);
			new AttendanceCheckMessage.UpdateAttendanceCheckPopup
			{
				RewardInfo = new AttendanceRewardInfo(type, row.sheet, currentIndex, isReceive, list.Count > 0 && list[list.Count - 1].Index == currentIndex,
					row.completeRewardReceived, row.expireAt),
			}.Dispatch();
		}

		[Handler]
		private void OnHandle(AutoRewardCall msg)
		{
			InitAttendanceData();

			if (HasNotReceivedReward())
			{
				new AttendanceCheckMessage.ShowAttendanceCheckPopup().Dispatch();
			}
		}

		/// <summary> 출석 팝업 열기 (AutoRewardCall, 홈 메뉴의 출석 버튼): 출석 줄을 다시 읽어 받은 보상과 기간을 ModalModule 의 출석 팝업에 넘깁니다 </summary>
		[Handler]
		private void OnHandle(AttendanceCheckMessage.ShowAttendanceCheckPopup msg)
		{
			InitAttendanceData();

			new ModalModule.OpenAttendanceCheckPopup
			{
				IsMonthRewardReceive = IsMonthlyRewardReceived(),
				IsWeekRewardReceive = IsWeeklyRewardReceived(),
				IsNewUserRewardReceive = IsRewardReceived(AttendanceRewardType.NewUser),
				IsWeekPeriod = rows.ContainsKey(AttendanceRewardType.Weekly),
				IsNewUserPeriod = rows.ContainsKey(AttendanceRewardType.NewUser),
			}.Dispatch();
		}

		/// <summary> 출석 팝업의 보상 받기: 오늘 받지 않은 보상이면 서버에 받기를 요청하고, 받은 뒤 출석 줄을 다시 읽습니다 </summary>
		[Handler]
		private void OnHandle(AttendanceCheckMessage.RequestReward msg)
		{
			AttendanceRewardType type = msg.IsWeekly ? AttendanceRewardType.Weekly : AttendanceRewardType.Monthly;
			if (IsRewardReceived(type))
			{
				return;
			}

			GameSystem.FindModule<RPCModule>().Login.ReceiveAttendanceRewardAsync(type, msg.RewardNameKey, msg.currentIndex,
				ret =>
				{
					InitAttendanceData();
					// 받은 보상(ret.parcel)을 ModalModule 의 출석 보상 팝업으로 보여 줍니다 (보상 연출 뒤 열림)
					new ModalModule.OpenAttendanceRewardPopup { Type = type, Index = msg.currentIndex, Rewards = MailParser.Parse(ret.parcel.Data).ToList() }.Dispatch();
					// 받은 뒤 출석 표시(홈 메뉴의 출석 버튼)를 ReddotIndicatorModule.UpdateAttendanceIndicatorStatus 처럼 다시 정합니다
					new ReddotMessage.UpdateIndicatorMessage { Type = ClientMV.Data.IndicatorData.AttendanceCheck, IsIndicate = HasNotReceivedReward() }.Dispatch();
				},
				error => Trace.Error("ReceiveAttendanceRewardAsync is Failed:" + error.msg));
		}

		// 출석 줄이 없는 보상(기간이 아님)은 받을 것이 없으므로 받은 것으로 봅니다
		private bool IsRewardReceived(AttendanceRewardType type)
		{
			AttendanceRewardRow row;
			if (rows.TryGetValue(type, out row) == false)
			{
				return true;
			}

			return row.date == Today();
		}

		private static EpochDate<EpochDateBorder.BorderAttendance> Today()
		{
			EpochDateBorder.BorderAttendance border = new EpochDateBorder.BorderAttendance();
			DateTime now = border.UseUTC ? DateTime.UtcNow : DateTime.Now;
			DateTime day = (now - border.BorderTime).Date;
			return EpochDate<EpochDateBorder.BorderAttendance>.FromRawValue((int)(day - new DateTime(1970, 1, 1)).TotalDays);
		}
	}
}
