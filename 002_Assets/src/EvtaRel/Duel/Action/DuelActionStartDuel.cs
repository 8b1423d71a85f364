/*
 * Starts a duel from turn 0. In PvP, each player's action sets that player's ready flag, and only
 * the action that finds the opponent already ready goes on to the start. Outside PvP, only the
 * local player's action does anything. The start emits the started flag, the PvP display steps,
 * the opening draw display, starting resources, neutral cosmic cube drops, the timer, and turn 1
 * for Player1 at TurnBeginPhase.
 */
using System;
using System.Collections.Generic;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel.Action
{
	/// <summary>
	/// 듀얼 시작. 싱글 플레이는 내 쪽이 보내면 바로, PvP 는 두 플레이어가 모두 준비되면 시작한다.
	/// 시작하면 1 턴, Player1 의 턴 시작 페이즈로 들어간다.
	/// </summary>
	public class DuelActionStartDuel : DuelActionBase
	{
		public DuelActionStartDuel(PlayerNo playerNo)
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
				// The opponent's flag is read from the duel before this action's own ready
				// execution runs. So the first player to send is only marked ready.
				if (duel.HasFlag(opponentReady) == false)
				{
					return executions;
				}
			}
			else if (playerNo != duel.MyPlayerNo)
			{
				// An action from the other side outside PvP returns an empty list and changes
				// nothing.
				return executions;
			}

			executions.Add(new SetDuelFlag(DuelFlag.DuelStarted, true));
			if (duel.DuelType.IsPvp())
			{
				executions.Add(new DisableWaitOpponent());
				executions.Add(new ShowOpponentLeader());
			}
			executions.Add(new ShowOpponentInitialDraw());

			// 시작 자원: 플레이어마다 손에 드는 자원(InitialPlayerResource), 필드에 놓이는 자원(InitialFieldResource, 큐브 하나에 하나씩)
			if (duel.InitialPlayerResource != null)
			{
				foreach (var pn in Duel.GetPlayerNoList())
				{
					var count = duel.InitialPlayerResource[(int)pn];
					// InitialPlayerResource is indexed by player number. The delta is the target
					// minus the current count, for example 3 when a player starts from 0 with a
					// target of 3.
					executions.Add(new SetPlayerResourceCount(pn, count, count - duel.GetPlayer(pn).ResourceCount));
				}
			}
			// Each cube drop is computed on a clone that already holds the earlier drops, so each
			// drop sees the updated field. With InitialFieldResource 0, no drop is made.
			var simulated = duel.Clone() as Duel;
			for (var i = 0; i < duel.InitialFieldResource; i++)
			{
				var dropExecutions = DuelCalculator.CreateDropCosmicCubeExecutions(simulated, PlayerNo.Neutral, 1);
				foreach (var execution in dropExecutions)
				{
					execution.Execute(simulated);
				}
				executions.AddRange(dropExecutions);
			}
			executions.Add(new SetDuelTimerStartTime(DateTime.UtcNow));
			executions.Add(new SetTurn(1));
			executions.Add(new SetTurnSide(PlayerNo.Player1));
			executions.Add(new SetPhase(PlayerNo.Player1, Phase.TurnBeginPhase));
			return executions;
		}
	}
}
