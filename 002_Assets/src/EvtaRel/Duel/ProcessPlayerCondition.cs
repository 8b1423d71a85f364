/*
 * Base for player conditions that carry a serialized use counter and a processed flag.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel
{
    public abstract class ProcessPlayerCondition : PlayerCondition
    {
        /// <summary>
        /// True only for a positive count; 0 or a negative value turns processing off.
        /// </summary>
        public bool NeedToProcess => AbilityCount > 0;
        [JsonProperty]
        public int AbilityCount { get; set; }
        [JsonProperty]
        public bool ConditionProcessed { get; set; }

        protected ProcessPlayerCondition(int sourceId, int conditionId, int abilityCount) : base(sourceId, conditionId)
        {
            AbilityCount = abilityCount;
        }
    }
}
