/*
 * Surrender action that ends the duel, and is accepted at any time from any player number.
 */
using System.Collections.Generic;
using System;
using Newtonsoft.Json;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel.Action
{
    public class DuelActionGiveUpDuel : DuelActionBase
    {
        public DuelActionGiveUpDuel(PlayerNo playerNo)
            : base(playerNo)
        {
        }

        public override bool Validate(Duel duel)
        {
            return true;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>();

            // EndDuel receives the opponent's number rather than the surrendering player's,
            // together with the current UTC time.
            PlayerNo opponent = playerNo.GetOppositePlayerNo();

            executions.Add(new EndDuel(opponent, DateTime.UtcNow, true));

            return executions;
        }
    }
}
