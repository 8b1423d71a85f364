/*
 * Scenario condition that passes when the duel has a score counter holder and it reports ScoreKey
 * as cleared; with no holder it is false.
 */
using EvtaRel.Duel.Score;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Scenario.Condition
{
    public class IsScoreCleared : ICondition
    {
        [JsonProperty]
        public string ScoreKey;

        public IsScoreCleared()
        {
        }

        public bool Check(Duel duel)
        {
            ScoreCounterHolder scoreCounterHolder = duel.ScoreCounterHolder;
            return scoreCounterHolder != null && scoreCounterHolder.IsCleared(ScoreKey);
        }
    }
}
