using System;
using System.Linq;
using ClientMV.Protocol;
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
