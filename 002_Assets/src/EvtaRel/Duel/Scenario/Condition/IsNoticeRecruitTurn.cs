/*
 * Scenario condition that passes when the wave's notice-recruit flag equals the configured value.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Scenario.Condition
{

    public class IsNoticeRecruitTurn : ICondition
    {
        [JsonProperty]
        public bool isNoticeRecruitTurn;
        public IsNoticeRecruitTurn()
        {
        }


        public bool Check(Duel duel)
        {
            // With no wave the result is false, even when the configured flag is false.
            return duel.Wave != null && duel.Wave.IsNoticeRecruitTurn == isNoticeRecruitTurn;
        }
    }

}
