/*
 * A serializable record of a synergy knockout for one character. It holds the synergy info, the
 * attack and HP reductions, and the HP left afterwards. It overrides no Execute, so it only
 * carries these values.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    public class KnockoutSynergy : ExecutionBase 
    {
        [JsonProperty]
        public readonly int CharacterId;
        [JsonProperty]
        public readonly SynergyInfo SynergyInfo;
        [JsonProperty]
        public readonly int AttackReduce;
        [JsonProperty]
        public readonly int HpReduce;
		[JsonProperty]
		public readonly int HpResult;

        [JsonConstructor]
        public KnockoutSynergy(int characterId, SynergyInfo synergyInfo
		                       , int attackReduce, int hpReduce, int hpResult)
        {
            CharacterId = characterId;
            this.SynergyInfo = synergyInfo;
            AttackReduce = attackReduce;
            HpReduce = hpReduce;
			HpResult = hpResult;
        }
    }
}
