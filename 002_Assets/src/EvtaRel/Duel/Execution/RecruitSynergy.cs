/*
 * Holds a card id, a SynergyInfo and attack and hp enhancement amounts as read-only data that
 * Newtonsoft.Json restores through the constructor. The class defines no Execute override of its
 * own.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    class RecruitSynergy : ExecutionBase
    {
        [JsonProperty]
        public readonly int CardId;
        [JsonProperty]
        public readonly SynergyInfo SynergyInfo;
        [JsonProperty]
        public readonly int AttackEnhance;
        [JsonProperty]
        public readonly int HpEnhance;

        /// <summary>
        /// Json.NET matches constructor parameters to JSON properties by name, ignoring case, so
        /// cardId fills CardId.
        /// </summary>
        [JsonConstructor]
        public RecruitSynergy(int cardId, SynergyInfo synergyInfo, int attackEnhance, int hpEnhance)
        {
            this.CardId = cardId;
            this.SynergyInfo = synergyInfo;
            this.AttackEnhance = attackEnhance;
            this.HpEnhance = hpEnhance;
        }
    }
}
