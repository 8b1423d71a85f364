using System;
using System.Collections.Generic;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel.Action
{
	/// <summary>
	/// 블리츠 듀얼 시작. 시작 준비는 DuelActionStartDuel 과 같다 (싱글 플레이는 내 쪽이 보내면 바로, PvP 는 두 플레이어가 모두 준비되면).
	/// 시작하면 1 턴, Player1 의 블리츠 시작 페이즈로 들어간다 (카드는 손이 아니라 카드 포털에서 고른다).
	/// </summary>
	public class BlitzStartDuel : DuelActionBase
	{
		public BlitzStartDuel(PlayerNo playerNo)
			: base(playerNo)
		{
		}

		public override bool Validate(Duel duel)
		{
			return duel.Turn == 0 && duel.HasFlag(DuelFlag.DuelStarted) == false;
		}

		public override List<IExecution> Process(Duel duel)
		{
			var executions = new List<IExecution>();

			if (duel.DuelType.IsPvp())
			{
				executions.Add(new SetDuelFlag(playerNo == PlayerNo.Player1 ? DuelFlag.Player1Ready : DuelFlag.Player2Ready, true));
				var opponentReady = playerNo == PlayerNo.Player1 ? DuelFlag.Player2Ready : DuelFlag.Player1Ready;
				if (duel.HasFlag(opponentReady) == false)
				{
					return executions;
				}
			}
			else if (playerNo != duel.MyPlayerNo)
			{
				return executions;
			}

			executions.Add(new SetDuelFlag(DuelFlag.DuelStarted, true));
			if (duel.DuelType.IsPvp())
			{
				executions.Add(new DisableWaitOpponent());
				executions.Add(new ShowOpponentLeader());
			}
			executions.Add(new SetDuelTimerStartTime(DateTime.UtcNow));
			executions.Add(new SetTurn(1));
			executions.Add(new SetTurnSide(PlayerNo.Player1));
			executions.Add(new SetPhase(PlayerNo.Player1, Phase.BlitzBeginPhase));
			return executions;
		}
	}
}
