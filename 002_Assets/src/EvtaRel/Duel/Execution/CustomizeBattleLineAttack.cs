/*
 * Record-only execution: ExecutionBase.Execute is left empty, so these battle-line attack
 * presentation settings exist only in the serialized record. The duel itself is never changed by
 * them.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 전열 공격 연출의 구성(리더 팝업, 그룹 패널, 사이드/마지막 컷인, 마지막 공격자 바꾸기)을 켜거나(Active) 끈다 (연출 기록)
    /// </summary>
    public class CustomizeBattleLineAttack : ExecutionBase
    {
        [JsonProperty]
        public readonly bool UseLeaderPopup;

        [JsonProperty]
        public readonly bool UseGroupPanel;

        [JsonProperty]
        public readonly bool UseSideCutIn;

        [JsonProperty]
        public readonly bool UseLastCutIn;

        /// <summary>
        /// Held as a name string rather than a card id, like the other executions use. It is passed
        /// through with no check against the battlefield.
        /// </summary>
        [JsonProperty]
        public readonly string OverrideLastAttacker;

        [JsonProperty]
        public readonly bool Active;

        [JsonConstructor]
        public CustomizeBattleLineAttack(bool useLeaderPopup, bool useGroupPanel, bool useSideCutIn, bool useLastCutIn, string overrideLastAttacker, bool active)
        {
            UseLeaderPopup = useLeaderPopup;
            UseGroupPanel = useGroupPanel;
            UseSideCutIn = useSideCutIn;
            UseLastCutIn = useLastCutIn;
            OverrideLastAttacker = overrideLastAttacker;
            Active = active;
        }
    }
}
