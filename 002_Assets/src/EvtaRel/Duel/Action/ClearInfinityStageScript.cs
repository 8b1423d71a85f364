/*
 * Clears the board between stages of an Infinity duel. Hand use is disabled and characters are
 * removed, with non-token cards returned to their owner's library. Slot matches are recomputed
 * after a presentation pause. Synergy and several player flags are then reset. Cleanup targets
 * duel.MyPlayerNo, not the action's playerNo.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;
using Sirenix.OdinInspector;

namespace EvtaRel.Duel.Action
{
	internal class ClearInfinityStageScript : DuelActionBase
	{
		public ClearInfinityStageScript(PlayerNo playerNo) : base(playerNo)
		{
		}

		public override bool Validate(Duel duel)
		{
			// Unlike the debug actions, this one is gated only on the duel type and not on
			// IsDebugUsable.
			return duel.DuelType == DuelType.Infinity;
		}

		public override List<IExecution> Process(Duel duel)
		{
			var executions = new List<IExecution>();

			executions.Add(new SetDuelFlag(DuelFlag.DisableUseHand, true));
			executions.Add(new RemoveHandCardReplaceFlag(duel.MyPlayerNo));

			// Characters of both sides are removed, but slot conditions are left in place, unlike
			// ClearBattlefieldScript.
			duel.Battlefield.ForEachCharacter((slot, character) =>
			{
                executions.Add(new RemoveCharacter(character.CardId, slot.SlotEnum));
                executions.AddRange(duel.Battlefield.CreateRemoveAreaConditionExecution(character.CardId));
				if (!character.IsToken)
				{
					executions.Add(new AddCardToLibrary(character.Owner, character.CardId));
				}
            });

			executions.Add(SlotMatch.Create(duel, new HashSet<SlotEnum>(), new HashSet<SlotEnum>()));

			// The pause is queued after the slot match and before the resets, so the resets follow
			// it in the list.
			executions.Add(new AddPresentationDurationScript(1.2f));

			executions.Add(new ResetPlayerSynergy(duel.MyPlayerNo));
			// Five flags are reset for MyPlayerNo only; the other player's flags are left
			// untouched.
			executions.Add(new ResetPlayerFlag(duel.MyPlayerNo, PlayerFlag.DrawCard));
			executions.Add(new ResetPlayerFlag(duel.MyPlayerNo, PlayerFlag.DiscardCard));
			executions.Add(new ResetPlayerFlag(duel.MyPlayerNo, PlayerFlag.Knockouted));
			executions.Add(new ResetPlayerFlag(duel.MyPlayerNo, PlayerFlag.RecruitUnlimited));
			executions.Add(new ResetPlayerFlag(duel.MyPlayerNo, PlayerFlag.CanNotMove));
			return executions;
		}
	}
}
