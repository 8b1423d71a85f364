/*
 * Scenario condition that passes when the duel's CampaignStep equals Step exactly.
 */
using EvtaRel.Duel;
using Newtonsoft.Json;
namespace EvtaRel.Duel.Scenario.Condition
{

    public class IsStep : ICondition
    {
        [JsonProperty]
        public int Step;

        public IsStep()
        {
        }

        public bool Check(Duel duel)
        {
            return duel.CampaignStep == Step;
        }
    }
}
