/*
 * Debug action that moves a campaign to a given step and, when a turn is supplied, sets the turn
 * first.
 */
using EvtaRel.Duel.Execution;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
    public class DuelActionSetCampaignStep : DuelActionBase
    {
        [JsonProperty] public readonly int step;
        [JsonProperty] public readonly int? turn;

        public DuelActionSetCampaignStep(PlayerNo playerNo, int step, int? turn = null) : base(playerNo)
        {
            this.step = step;
            this.turn = turn;
        }

        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>();

            // The turn execution is queued before the step change; a null turn leaves the turn as
            // it is.
            if (turn != null)
            {
                executions.Add(new SetTurn(turn.Value));
            }
            executions.Add(new SetCampaignStep(step));

            return executions;
        }
    }
}
