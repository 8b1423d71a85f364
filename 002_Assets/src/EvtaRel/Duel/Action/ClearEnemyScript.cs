/*
 * Debug action that removes every character controlled by this action's own player.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;
using Sirenix.OdinInspector;

namespace EvtaRel.Duel.Action
{
	public class ClearEnemyScript : DuelActionBase
	{
		public ClearEnemyScript(PlayerNo playerNo) : base(playerNo)
		{
		}

		public override bool Validate(Duel duel)
		{
			return duel.IsDebugUsable;
		}

		public override List<IExecution> Process(Duel duel)
		{
			var executions = new List<IExecution>();

			duel.Battlefield.ForEachCharacter((slot, character) =>
			{
				if (character.Controller == playerNo)
				{
                    // DuelCalculator builds the removal with no attacker and AttackedType.None, so
                    // any follow-up executions come from there.
                    executions.AddRange(DuelCalculator.CreateRemoveCharacterExecutions(duel, character, null, AttackedType.None));
				}
            });

			return executions;
		}
	}
}
