/*
 * Debug action that empties the whole battlefield. Every character is removed together with its
 * area conditions, and non-token cards go back to their owner's library. Lock and bomb-trap slot
 * conditions are removed next. When a wave is active, its notice counts are reset to zero. Finally
 * both players' synergy is reset and slot matches are recomputed.
 */
using System;
using System.Collections.Generic;
using EvtaRel.Data;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;
using Sirenix.OdinInspector;

namespace EvtaRel.Duel.Action
{
	public class ClearBattlefieldScript : DuelActionBase
	{
		public ClearBattlefieldScript(PlayerNo playerNo) : base(playerNo)
		{
		}

		public override bool Validate(Duel duel)
		{
			return duel.IsDebugUsable;
		}

		public override List<IExecution> Process(Duel duel)
		{
			var executions = new List<IExecution>();

			// Removals are only queued here, so the enumeration sees the board as it was before
			// any of them run.
			duel.Battlefield.ForEachCharacter((slot, character) =>
			{
				executions.Add(new RemoveCharacter(character.CardId, slot.SlotEnum));
				executions.AddRange(duel.Battlefield.CreateRemoveAreaConditionExecution(character.CardId));
				if (!character.IsToken)
				{
					executions.Add(new AddCardToLibrary(character.Owner, character.CardId));
				}
			});

			duel.Battlefield.ForEachSlot(slot =>
			{
				slot.ForeachSlotCondition(slotCondition =>
				{
					// Only lock and bomb-trap conditions are removed; other slot conditions stay
					// on the slots.
					if (slotCondition as LockSlotCondition != null || slotCondition is BombTrapCondition)
					{
						executions.AddRange(SlotConditionFactory.CreateRemoveSlotConditionExecutions(duel, slot.SlotEnum, slotCondition.ConditionId));
					}
				});
			});

			if (duel.Wave != null)
			{
				duel.Battlefield.ForEachSlot(slot =>
				{
					// Each slot condition listed by the wave that is still on a slot gets its
					// notice count set to zero.
					foreach (var prevConditionId in duel.Wave.SlotConditionID)
					{
						if (slot.FindConditionById(prevConditionId) != null)
						{
							executions.Add(new UpdateNoticeCount(this.playerNo, slot.SlotEnum, prevConditionId, 0, null, null));
						}
					}
				});
			}

			executions.Add(new ResetPlayerSynergy(PlayerNo.Player1));
			executions.Add(new ResetPlayerSynergy(PlayerNo.Player2));
			// Empty sets are passed to SlotMatch.Create after all removals, so matches are rebuilt
			// from the cleared board.
			executions.Add(SlotMatch.Create(duel, new HashSet<SlotEnum>(), new HashSet<SlotEnum>()));

			return executions;
		}
	}
}
