using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV.Protocol;
using DrasaBex;
using EvtaRel;
using Melvezo;
using SELRINOR.Network;
using EpochDateBorder = EvtaRel.EpochDateBorder;

namespace ClientMV
{
	/// <summary>
	/// 도전(어드밴스드 아레나) 모드. 유저 문서의 ChallengeSeasonRecord 줄(시즌마다 하나)로 내 티어와 점수를,
	/// ChallengeDailyStorage 줄로 오늘 이긴 횟수(BorderChallengePenalty: UTC 1시에 날이 바뀜)를 알려 줍니다.
	/// </summary>
	public class ChallengeModule : Module
	{
		[Injection] private ServerDataModule serverDataModule = null;

		/// <summary> 마지막으로 ReadMyInfo 로 읽은 내 시즌 기록 </summary>
		public ChallengeSeasonRecordRow MySeasonRecord { get; private set; }

		/// <summary> 지금 시즌의 내 티어. 기록이 없으면 null </summary>
		public string MyTier
		{
			get
			{
				ChallengeSeasonRecordRow record = LastRecord();
				return record == null ? null : record.tier;
			}
		}

		/// <summary> 지금 시즌(가장 나중에 생긴 줄)의 내 기록을 읽어 둡니다. 기록이 없으면 null </summary>
		public ChallengeSeasonRecordRow ReadMyInfo()
		{
			MySeasonRecord = LastRecord();
			PreMyInfo = Copy(MySeasonRecord);
			return MySeasonRecord;
		}

		/// <summary> 오늘 이긴 횟수. 오늘 기록이 없으면 0 </summary>
		public int GetWinCount()
		{
			ChallengeDailyStorageRow storage = serverDataModule.User.ChallengeDailyStorage.TryRead();
			if (storage == null || storage.date != Today())
			{
				return 0;
			}
			return storage.challengeWinCount;
		}

		/// <summary> 마지막 ReadMyInfo 때(듀얼 전) 내 시즌 기록의 사본. 듀얼 뒤 점수 변화를 셀 때 씁니다 </summary>
		public ChallengeSeasonRecordRow PreMyInfo { get; private set; }

		/// <summary> 마지막 ReadRanking 으로 읽은 내 점수, 순위, 순위 목록 </summary>
		public int? MyScore { get; private set; }
		public int? MyRank { get; private set; }
		public List<ArenaUserInfo> Top = new List<ArenaUserInfo>();
		public List<ArenaUserInfo> Near = new List<ArenaUserInfo>();
		public List<ArenaUserInfo> Friends = new List<ArenaUserInfo>();

		/// <summary> 시즌 일정. 프로토콜에 Challenge/Arena 시즌 읽기 호출이 없고 유저 문서에도 없어, 받은 일정이 없으면 null </summary>
		public ScheduleRow Schedule { get; private set; }

		/// <summary>
		/// 지금 시즌: 프로토콜에 시즌 읽기 호출이 없어 유저 문서의 가장 나중 기록(rankingName = 시즌 키)으로 만듭니다.
		/// 서버가 순위를 매기거나(finalRank) 보상을 준(rewarded) 기록의 시즌은 끝난 시즌입니다. 시각은 문서에 없어 null
		/// </summary>
		public PVPSeason LastSeason
		{
			get
			{
				ChallengeSeasonRecordRow record = LastRecord();
				if (record == null)
				{
					return null;
				}
				SeasonPhase phase = IsClosed(record) ? SeasonPhase.Finishing : SeasonPhase.Running;
				return new PVPSeason(record.rankingName, phase, Schedule == null ? (long?)null : Schedule.scheduleId, Schedule == null ? (Timestamp?)null : Schedule.startTime, Schedule == null ? (Timestamp?)null : Schedule.endTime);
			}
		}

		/// <summary> 도전 시즌이 진행 중인지: 시즌이 Running 이고, 끝 시각을 알면 지금(UTC)이 그 전인지 </summary>
		public bool IsAvailableArena()
		{
			PVPSeason season = LastSeason;
			if (season == null || season.phase != SeasonPhase.Running)
			{
				return false;
			}
			return season.endTime == null || Timestamp.FromDateTime(DateTime.UtcNow, Timezone.UTC) < season.endTime.Value;
		}

		/// <summary> 도전을 할 수 있는지 묻습니다 (시즌 진행 중) </summary>
		public class Playable : QueryBase
		{
			public bool ShowMessage { get; set; }
			public bool SwitchToBattleScene { get; set; }
		}

		[Handler]
		bool OnQuery(Playable msg)
		{
			// 시즌 종료 안내(ModalModule)와 배틀 화면 이동(MVStateModule)은 그 모듈들이 빌드에 들어오면 여기서 합니다
			return IsAvailableArena();
		}

		/// <summary> 다음 도전 대전을 시작합니다: 프로토콜에 상대 찾기 호출이 없어, 시즌이 진행 중이면 상대를 고르는 도전 준비 화면으로 갑니다 </summary>
		public class StartDuelCall : MessageBase
		{
		}

		[Handler]
		void OnHandle(StartDuelCall msg)
		{
			if (IsAvailableArena())
			{
				new MVStateModule.SwitchToState(MVStateModule.State.ArenaPreparation).Dispatch();
			}
		}

		/// <summary> 프로토콜에 시즌 읽기 호출이 없어, 모듈이 가진 시즌과 일정으로 바로 답합니다 </summary>
		public void ReadSeasonInfo(Action<PVPSeason, ScheduleRow> success)
		{
			success(LastSeason, Schedule);
		}

		/// <summary>
		/// 받을 시즌 보상: 프로토콜에 보상 정보 호출이 없어 유저 문서에서, 순위가 매겨지고(finalRank) 아직 보상받지 않은 가장 이른 기록을 찾습니다
		/// </summary>
		public void ReadRewardInfo(Action<bool, int?, ChallengeSeasonRecordRow> success)
		{
			ChallengeSeasonRecordRow record = RewardRecord();
			success(record != null, record == null ? null : record.finalRank, record);
		}

		/// <summary> 프로토콜에 보상 받기 호출이 없어, 받을 보상이 유저 문서에 있을 때만 답합니다 (보상은 서버의 문서 갱신으로 옵니다) </summary>
		public void ReceiveReward(Action success)
		{
			if (RewardRecord() != null)
			{
				success();
			}
		}

		/// <summary>
		/// 순위: 프로토콜에 순위 읽기 호출이 없어 유저 문서에 있는 내 기록만으로 답합니다 (목록에는 나만, 순위는 서버가 매긴 finalRank, 없으면 목록 안 순위).
		/// seasonKey 가 null 이면 지금 시즌
		/// </summary>
		public void ReadRanking(string seasonKey, Action<int?, List<ArenaUserInfo>, List<ArenaUserInfo>, List<ArenaUserInfo>> success)
		{
			ChallengeSeasonRecordRow record = seasonKey == null ? LastRecord() : serverDataModule.User.ChallengeSeasonRecord.ReadByKey(seasonKey);
			Top = new List<ArenaUserInfo>();
			Near = new List<ArenaUserInfo>();
			Friends = new List<ArenaUserInfo>();
			MyRank = null;
			MyScore = null;
			if (record != null)
			{
				MyRank = record.finalRank ?? Top.Count + 1;
				MyScore = record.tierScore;
				LevelAndExpRow level = serverDataModule.User.LevelAndExp.TryRead();
				ArenaUserInfo me = new ArenaUserInfo(serverDataModule.UserId, serverDataModule.UserName, level == null ? 0 : level.level, null, record.tierScore, MyRank.Value, record.win, record.tier);
				Top.Add(me);
				Near.Add(me);
			}
			success(MyRank, Top, Near, Friends);
		}

		private ChallengeSeasonRecordRow RewardRecord()
		{
			return serverDataModule.User.ChallengeSeasonRecord.ReadAll().Where(row => row.finalRank != null && !row.rewarded).OrderBy(row => row.RowId).FirstOrDefault();
		}

		private static bool IsClosed(ChallengeSeasonRecordRow record)
		{
			return record.finalRank != null || record.rewarded;
		}

		private static ChallengeSeasonRecordRow Copy(ChallengeSeasonRecordRow record)
		{
			return record == null ? null : new ChallengeSeasonRecordRow(record.rankingName, record.count, record.win, record.lose, record.concede, record.recentMatchUserIds, record.tier, record.tierScore, record.rewarded, record.finalRank, record.lastDate, record.winningStreak, record.highestWinningStreak, record.promoteRewardTier);
		}

		private ChallengeSeasonRecordRow LastRecord()
		{
			return serverDataModule.User.ChallengeSeasonRecord.ReadAll().OrderBy(row => row.RowId).LastOrDefault();
		}

		private static EpochDate<EpochDateBorder.BorderChallengePenalty> Today()
		{
			EpochDateBorder.BorderChallengePenalty border = new EpochDateBorder.BorderChallengePenalty();
			DateTime now = border.UseUTC ? DateTime.UtcNow : DateTime.Now;
			DateTime day = (now - border.BorderTime).Date;
			return EpochDate<EpochDateBorder.BorderChallengePenalty>.FromRawValue((int)(day - new DateTime(1970, 1, 1)).TotalDays);
		}
	}
}
