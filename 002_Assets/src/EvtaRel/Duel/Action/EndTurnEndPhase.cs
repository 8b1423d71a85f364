/*
 * Runs in TurnEndPhase for the turn player and builds every execution that closes the turn and
 * hands it to the opponent. It works on a clone of the duel. Condition updates are executed on the
 * clone at once, so later factory calls see the state after earlier removals, while the same
 * executions are also returned for the real duel. The order is: cube drop, optional resource gain
 * for the next player, ticking and expiry of player, character, area and slot conditions, flag
 * resets for all players, then turn side, turn counters and phase.
 */
namespace EvtaRel.Duel.Action
{
	using EvtaRel.Data;
	using EvtaRel.Duel.Execution;
	using System;
	using System.Collections.Generic;

    /// <summary>
    /// 턴종료 후, 패키기 등 지연되는 액션을 처리합니다.
    /// </summary>
    class EndTurnEndPhase : DuelActionBase
	{
		public EndTurnEndPhase(PlayerNo playerNo)
			: base(playerNo)
		{
		}

		public override bool Validate(Duel duel)
		{
			if (duel.TurnSide != playerNo) return false;
			if (duel.Phase != Phase.TurnEndPhase) return false;
			return true;
		}

		public override List<IExecution> Process(Duel duel)
		{
			var executions = new List<IExecution>();

			// Executing on the clone leaves the real duel untouched until the caller applies the
			// returned list.
			var simulated = duel.Clone() as Duel;

			// 이 함수는 turnSide에 있는 플레이어에 대한 정보를 읽어오도록 합니다.
			var player = simulated.GetPlayer(playerNo);

			// 큐브필드 획득량을 갱신
			if (duel.BattleConfig.DropCubeEverySlot)
			{
				// 패키기 등에 의해 지연된 큐브 드랍
				executions.AddRange(DuelCalculator.CreateDropCosmicCubeExecutionsNewRule(duel, playerNo, 1));
			}
			else
			{
				// 패키기 등에 의해 지연된 큐브 드랍
				executions.AddRange(DuelCalculator.CreateDropCosmicCubeExecutions(duel, playerNo, 1));
			}
			
			if (duel.BattleConfig.EnableUseFragmentTable)
			{
				var nextTurnSide = playerNo.GetOppositePlayerNo();
				// The turn counter rises only after Player2 ends, so Player1 starts at Turn + 1
				// and Player2 at the current Turn. For example, Player2 ending turn 4 gives
				// Player1 turn 5.
				var turn = (nextTurnSide != PlayerNo.Player2) ? duel.Turn + 1 : duel.Turn;
				var curGainCount = DuelCalculator.GetCurrentCosmicGainCount(duel, nextTurnSide, turn);
				// The gain is added to the next player's current resource from the real duel, and
				// both the new total and the delta are passed.
				var nextTurnResourceCount = duel.GetPlayer(nextTurnSide).ResourceCount + curGainCount;
				executions.Add(new SetPlayerResourceCount(nextTurnSide, nextTurnResourceCount, curGainCount, isGainFromBasicGainRule: true));
			}

			// 턴 지속 조건 제거
			var playerConditions = player.GetConditions();
			// Walking backwards keeps the indices valid if executing a removal shrinks the list.
			for (int i = playerConditions.Count - 1; i >= 0; --i)
			{
				var condition = playerConditions[i];
				// A condition with no Duration is permanent and is neither ticked nor removed
				// here.
				if (condition.Duration == null)
				{
					continue;
				}

				var conditionExecutions = new List<IExecution>();

				// With Duration 2 and ElapsedTurn 1 the count becomes 2 and the condition is
				// removed. With ElapsedTurn 0 it becomes 1 and the condition stays.
				var curElapsedTurn = condition.ElapsedTurn + 1;
				var conditionId = condition.ConditionId;

				conditionExecutions.Add(new SetPlayerConditionElapsedTurn(playerNo, conditionId, curElapsedTurn));

				if (condition.Duration != null && condition.Duration <= curElapsedTurn)
				{
					//	조건 제거
					conditionExecutions.AddRange(PlayerConditionFactory.CreateRemoveConditionExecution(simulated, playerNo, condition));
				}

				// 실행후 리스트에 추가
				foreach (var exec in conditionExecutions)
				{
					// Executing immediately on the clone makes the next condition's factory call
					// see the updated state.
					exec.Execute(simulated);
				}
				executions.AddRange(conditionExecutions);
			}

			// 턴 지속 조건 제거
			var battlefield = simulated.Battlefield;
			// Character conditions follow the same tick-and-expire rule, applied to every
			// character on the cloned battlefield.
			battlefield.ForEachCharacter((slot, character) =>
			{
				var characterConditions = character.GetConditionList();
				for (int i = characterConditions.Count - 1; i >= 0; --i)
				{
					var condition = characterConditions[i];
					if (condition.Duration == null)
					{
						continue;
					}

					var conditionExecutions = new List<IExecution>();

					var curElapsedTurn = condition.ElapsedTurn + 1;

					conditionExecutions.Add(new SetConditionElapsedTurn(character.CardId, condition.ConditionId, curElapsedTurn));

					if (condition.Duration != null && condition.Duration <= curElapsedTurn)
					{
						//	조건 제거
						conditionExecutions.AddRange(ConditionFactory.CreateRemoveConditionExecution(simulated, character.CardId, condition));
					}

					// 실행후 리스트에 추가
					foreach (var exec in conditionExecutions)
					{
						exec.Execute(simulated);
					}
					executions.AddRange(conditionExecutions);
				}
			});

			// Area conditions tick in the same way, but expiry is a direct RemoveAreaCondition
			// rather than a factory call.
			var areaConditions = battlefield.AreaConditions;
			for (int i = areaConditions.Count - 1; i >= 0; --i)
			{
				var condition = areaConditions[i];
				if (condition.Duration == null)
				{
					continue;
				}

				var conditionExecutions = new List<IExecution>();

				var curElapsedTurn = condition.ElapsedTurn + 1;

				conditionExecutions.Add(new SetAreaConditionElapsedTurn(condition.ConditionId, curElapsedTurn));

				if (condition.Duration == null || condition.Duration.Value <= curElapsedTurn)
				{
					//	조건 제거
					conditionExecutions.Add(new RemoveAreaCondition(condition.ConditionId));
				}

				// 실행후 리스트에 추가
				foreach (var exec in conditionExecutions)
				{
					exec.Execute(simulated);
				}
				executions.AddRange(conditionExecutions);
			}

			// Slot conditions on every slot tick in the same way, and expiry uses
			// SlotConditionFactory.
			battlefield.ForEachSlot((slot) =>
			{
				var slotConditions = slot.SlotConditions;
				for (int i = slotConditions.Count - 1; i >= 0; --i)
				{
					var condition = slotConditions[i];
					if (condition.Duration == null)
					{
						continue;
					}

					var conditionExecutions = new List<IExecution>();

					var curElapsedTurn = condition.ElapsedTurn + 1;

					executions.Add(new SetSlotConditionElapsedTurn(slot.SlotEnum, condition.ConditionId, curElapsedTurn));

					if (condition.Duration != null && condition.Duration.Value <= curElapsedTurn)
					{
						//	조건 제거
						conditionExecutions.AddRange(SlotConditionFactory.CreateRemoveSlotConditionExecutions(simulated, slot.SlotEnum, condition.ConditionId));
					}

					// 실행후 리스트에 추가
					foreach (var exec in conditionExecutions)
					{
						exec.Execute(simulated);
					}
					executions.AddRange(conditionExecutions);
				}
			});


			var playerNoList = Duel.GetPlayerNoList();
			// These per-turn flags are reset for every player number, not only for the player
			// ending the turn.
			foreach (var pn in playerNoList)
			{
				executions.Add(new ResetPlayerFlag(pn, PlayerFlag.DrawCard));
				executions.Add(new ResetPlayerFlag(pn, PlayerFlag.DiscardCard));
				executions.Add(new ResetPlayerFlag(pn, PlayerFlag.Knockouted));
				executions.Add(new ResetPlayerFlag(pn, PlayerFlag.RecruitUnlimited));
				executions.Add(new ResetPlayerFlag(pn, PlayerFlag.CanNotMove));
			}



			var opnPlayerNo = playerNo.GetOppositePlayerNo();
			// The turn passes to the opponent before the next phase is set for them.
			executions.Add(new SetTurnSide(opnPlayerNo));

			// 플레이어2 턴 종료시 턴이 증가합니다.
			if (playerNo == PlayerNo.Player2)
			{
				// The turn and ResourceTurn counters each rise by one, and only when Player2's
				// turn ends.
				var turn = simulated.Turn + 1;
				executions.Add(new SetTurn(turn));
				executions.Add(new SetResourceTurn(simulated.ResourceTurn + 1));
			}


			// The next phase is read from the clone and queued for the opponent.
			executions.Add(new SetPhase(opnPlayerNo, simulated.GetNextPhase()));


			return executions;
		}

	}

}
