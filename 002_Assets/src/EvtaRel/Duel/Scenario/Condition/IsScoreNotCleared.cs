/*
 * Passes when a score counter holder exists and ScoreKey is not cleared; with no holder it is also
 * false, so it is not simply IsScoreCleared negated.
 */
using EvtaRel.Duel.Score;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Scenario.Condition
{
    public class IsScoreNotCleared : ICondition
    {
        [JsonProperty]
        public string ScoreKey;

        public IsScoreNotCleared()
        {
        }

        public bool Check(Duel duel)
        {
            ScoreCounterHolder scoreCounterHolder = duel.ScoreCounterHolder;
            return scoreCounterHolder != null && !scoreCounterHolder.IsCleared(ScoreKey);
        }
    }
}
