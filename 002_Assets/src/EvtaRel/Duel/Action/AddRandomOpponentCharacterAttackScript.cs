/*
 * Debug action that raises the attack of one randomly chosen character on the opposing side.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Melvezo;
using Newtonsoft.Json;
using Sirenix.OdinInspector;

namespace EvtaRel.Duel.Action
{
	public class AddRandomOpponentCharacterAttackScript : DuelActionBase
	{
		[JsonProperty]
		private readonly int additionalAttack;

		public AddRandomOpponentCharacterAttackScript(PlayerNo playerNo, int additionalAttack_) : base (playerNo)
		{
			this.additionalAttack = additionalAttack_;
		}

		public override bool Validate(Duel duel)
		{
			if (!duel.IsDebugUsable)
			{
				return false;
			}

			// Rejecting an empty target list here lets Process index into the list without
			// checking again.
			var targets = duel.Battlefield.GetCharacterSlots(this.playerNo.GetOppositePlayerNo());
			if (targets.IsEmpty())
			{
				return false;
			}

			return true;
		}

		public override List<IExecution> Process(Duel duel)
		{
			var executions = new List<IExecution>();

			var targets = duel.Battlefield.GetCharacterSlots(this.playerNo.GetOppositePlayerNo());
			// The index is drawn from 0 to Count minus one. With three opposing character slots,
			// for example, the index is 0, 1 or 2.
			var randomIndex = RandomEx.Random.Next(targets.Count);
			var targetSlot = targets[randomIndex];
			var target = targetSlot.GetCharacter();

			// The attack change is built by DuelCalculator rather than here, so any related
			// executions come from there as well.
			executions.AddRange(DuelCalculator.CreateAttackEnhanceExecutions(duel, target.CardId, this.additionalAttack, true));

			return executions;
		}
	}
}
