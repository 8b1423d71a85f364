using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.DuelScene;
using ClientMV.UI;
using EvtaRel.Duel;
using Melvezo;

namespace ClientMV
{
	/// <summary>
	/// 대전이 끝나면 서버가 보낸 보상 영수증(메일)을 꺼내 DuelRewardResult 로 묶습니다. 꺼낸 영수증은 지워집니다.
	/// </summary>
	public class RewardModule : Module
	{
		[Injection]
		private MailModule mailModule;

		/// <summary> 친선, 랜덤, 챌린지, 엘리미네이션 대전의 승리/패배 보상 </summary>
		public DuelRewardResult GeneratePvpRewards(DuelSceneEndModule.DuelEndMessage msg)
		{
			switch (msg.DuelType)
			{
				case DuelType.FriendPVP:
					return GenerateDuelRewards(msg.IsWin ? MailTemplate.FRIEND_PVP_WIN_REWARD : MailTemplate.FRIEND_PVP_LOSE_REWARD);
				case DuelType.Challenge:
					return GenerateDuelRewards(msg.IsWin ? MailTemplate.CHALLENGE_WIN_REWARD : MailTemplate.CHALLENGE_LOSE_REWARD);
				case DuelType.Elimination:
					return GenerateDuelRewards(msg.IsWin ? MailTemplate.ELIMINATION_WIN_REWARD : MailTemplate.ELIMINATION_LOSE_REWARD);
				default:
					return GenerateDuelRewards(msg.IsWin ? MailTemplate.RANDOM_PVP_WIN_REWARD : MailTemplate.RANDOM_PVP_LOSE_REWARD);
			}
		}

		/// <summary> 랭킹, 블리츠 대전의 승리/패배 보상 </summary>
		public DuelRewardResult GenerateRankingRewards(DuelSceneEndModule.DuelEndMessage msg)
		{
			switch (msg.DuelType)
			{
				case DuelType.BlitzPVP:
				case DuelType.BlitzServerPVE:
					return GenerateDuelRewards(msg.IsWin ? MailTemplate.BLITZ_PVP_WIN_REWARD : MailTemplate.BLITZ_PVP_LOSE_REWARD);
				default:
					return GenerateDuelRewards(msg.IsWin ? MailTemplate.RANKING_PVP_WIN_REWARD : MailTemplate.RANKING_PVP_LOSE_REWARD);
			}
		}

		/// <summary> 랩 아레나 대전의 승리/패배 보상 </summary>
		public DuelRewardResult GenerateLabArenaRewards(DuelSceneEndModule.DuelEndMessage msg)
		{
			return GenerateDuelRewards(msg.IsWin ? MailTemplate.LAB_ARENA_WIN_REWARD : MailTemplate.LAB_ARENA_LOSE_REWARD);
		}

		/// <summary> AI 연습 대전(PVE, 서버 PVE)의 보상: 스테이지 승리/패배 보상 중 온 것 </summary>
		public DuelRewardResult GenerateServerPveRewards()
		{
			var result = GenerateDuelRewards(MailTemplate.STAGE_WIN_REWARD);
			AddRewards(result.Rewards, this.mailModule.PopRewards(MailTemplate.STAGE_LOSE_REWARD));
			return result;
		}

		/// <summary> 스테이지 대전(무한 모드, 이벤트 스테이지 포함)의 보상. 스테이지 번호로 받은 영수증을 모두 꺼냅니다 </summary>
		public StageRewardResult GenerateStageReward(DuelSceneEndModule.DuelEndMessage msg, StageDataBase stageData)
		{
			var result = new StageRewardResult();
			result.StageData = stageData;
			if (msg.DuelType == DuelType.Infinity)
			{
				result.Rewards.AddRange(this.mailModule.PopInfinityRewards());
			}
			else if (stageData is EventModeStageData)
			{
				result.Rewards.AddRange(this.mailModule.PopEventStageRewards(stageData.ID));
			}
			else
			{
				result.Rewards.AddRange(this.mailModule.PopStageRewards(stageData.ID));
			}
			result.DropRewards.AddRange(this.mailModule.PopDuelDropRewards());
			return result;
		}

		/// <summary> 스테이지 대전(스페셜 미션 즉시 완료 포함)의 보상 </summary>
		public class StageRewardResult : DuelRewardResult
		{
			public StageDataBase StageData;
		}

		private DuelRewardResult GenerateDuelRewards(string mailKey)
		{
			var result = new DuelRewardResult();
			AddRewards(result.Rewards, this.mailModule.PopRewards(mailKey));
			result.DropRewards.AddRange(this.mailModule.PopDuelDropRewards());
			return result;
		}

		private static void AddRewards(List<IEnumerable<MailRewardData>> rewards, List<MailRewardData> popped)
		{
			if (popped.Count > 0)
			{
				rewards.Add(popped);
			}
		}
	}
}
