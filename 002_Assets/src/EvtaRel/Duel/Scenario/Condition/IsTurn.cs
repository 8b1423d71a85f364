/*
 * Passes on the Nth turn counted from the campaign's start turn, starting at 1: with
 * CampaignStartTurn 5, Turn 1 matches duel turn 5.
 */
using EvtaRel.Duel;
using Newtonsoft.Json;
namespace EvtaRel.Duel.Scenario.Condition
{
    public class IsTurn : ICondition
    {
        [JsonProperty]
        public int Turn;

        public IsTurn()
        {
        }

        public bool Check(Duel duel)
        {
            return (duel.Turn - duel.CampaignStartTurn) + 1 == Turn;
        }
    }
}
