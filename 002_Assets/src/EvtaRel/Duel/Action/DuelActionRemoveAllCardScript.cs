/*
 * Debug action that empties the acting player's hand, used zone and library by emitting removal
 * executions for every card id present when Process runs.
 */
using EvtaRel.Duel.Execution;
using System.Collections.Generic;

namespace EvtaRel.Duel.Action
{
    public class RemoveAllCardScript : DuelActionBase
    {
        public RemoveAllCardScript(PlayerNo playerNo) : base(playerNo)
        {
        }

        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>();

            var player = duel.GetPlayer(playerNo);

            Hand hand = player.GetHand();
            // The whole hand is removed in one execution, while used-zone and library cards below
            // each get one execution per id.
            executions.Add(new RemoveHandCard(playerNo, hand.CardIdList));

            UsedZone usedZone = player.GetUsedZone();
            var usedZoneCardId = usedZone.CardIdList;
            foreach (var usedCardId in usedZoneCardId)
            {
                executions.Add(new RemoveUsedZoneCard(playerNo, usedCardId));
            }

            Library lib = player.GetLibrary();
            var libraryCardIds = lib.CardIdList;
            foreach (var id in libraryCardIds)
            {
                executions.Add(new RemoveLibraryCard(playerNo, id, false));
            }

            return executions;
        }
    }
}
