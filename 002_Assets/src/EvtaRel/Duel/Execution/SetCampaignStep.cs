/*
 * Moves the duel to a new campaign step, records the turn that step starts on, and clears every
 * player's action log.
 */
using Newtonsoft.Json;
using System;

namespace EvtaRel.Duel.Execution
{
    class SetCampaignStep : ExecutionBase
    {
        [JsonProperty]
        readonly private int step;

        [JsonConstructor]
        public SetCampaignStep(int step)
        {
            this.step = step;
        }

        public override void Execute(Duel duel)
        {
            duel.CampaignStep = step;
            // The turn is clamped to at least 1, so turn 0 gives a start turn of 1, which becomes
            // 2 when Player2 holds the turn.
            duel.CampaignStartTurn = Math.Max(duel.Turn, 1);
            if (duel.TurnSide == PlayerNo.Player2)
                duel.CampaignStartTurn++;

            duel.ForeachPlayer(player => player.ActionLogList.Clear());
        }
    }
}
