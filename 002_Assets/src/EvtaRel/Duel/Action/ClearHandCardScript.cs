/*
 * Debug action that discards a player's whole hand in a single execution.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;
using Sirenix.OdinInspector;

namespace EvtaRel.Duel.Action
{
	public class ClearHandCardScript : DuelActionBase
	{
		public ClearHandCardScript(PlayerNo playerNo) : base(playerNo)
		{
		}

		public override bool Validate(Duel duel)
		{
			return duel.IsDebugUsable;
		}

		public override List<IExecution> Process(Duel duel)
		{
			var executions = new List<IExecution>();

			var player = duel.GetPlayer(this.playerNo);
			var hand = player.GetHand();
            // The ids are copied into a new list, so DiscardCard does not hold the hand's own
            // CardIdList. An empty hand still queues a DiscardCard with an empty list.
            var target = new List<int>();
            foreach (var cardId in hand.CardIdList)
            {
                target.Add(cardId);
            }

			executions.Add(new DiscardCard(this.playerNo, target, false));

            return executions;
		}
	}
}
