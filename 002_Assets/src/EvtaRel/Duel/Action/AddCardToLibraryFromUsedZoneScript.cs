/*
 * Debug-only action that moves cards from the front of the player's used zone back into the
 * library. It picks up to addCount card ids in zone order and hands them to a single
 * AddCardToLibraryFromUsedZone execution.
 */
using System.Collections.Generic;
using System;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;
using System.Linq;

namespace EvtaRel.Duel.Action
{
	/// <summary> 사용된 영역에서 사용정리 </summary>
	public class AddCardToLibraryFromUsedZoneScript : DuelActionBase
	{
		[JsonProperty]
		private readonly int addCount;

		[JsonConstructor]
		public AddCardToLibraryFromUsedZoneScript(PlayerNo playerNo, int addCount)
			: base(playerNo)
		{
			this.addCount = addCount;
		}

		public override bool Validate(Duel duel)
		{
			// The action is accepted only when the duel reports debug use as allowed.
			return duel.IsDebugUsable;
		}


		public override List<IExecution> Process(Duel duel)
		{
			var executions = new List<IExecution>();

			var myPlayer = duel.GetPlayer(playerNo);
			var cardIds = myPlayer.GetUsedZone().CardIdList;
		
			// The request is capped at the zone size: with addCount 5 and 3 used cards, all 3
			// move. A negative addCount gives a negative Take count, which yields no cards.
			var realConsumeCount = Math.Min(addCount, cardIds.Count);
			var moveCards = cardIds.Take(realConsumeCount).ToList();
			executions.Add(new AddCardToLibraryFromUsedZone(playerNo, moveCards, true));

			return executions;
		}
	}
}
