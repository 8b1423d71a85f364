using Newtonsoft.Json;

namespace ClientMV.Data
{
    /// <summary>
    /// Setters are private, so these values are filled only when Newtonsoft.Json deserializes the
    /// data, as the JsonProperty attributes allow.
    /// </summary>
    public class EliminationPresentationData
    {
        /// <summary>
        /// Attack Duration을 오버라이드 하는지 여부
        /// </summary>
        [JsonProperty]
        public bool OverrideAttackDuration { get; private set; }
        /// <summary>
        /// 캐릭터끼리 공격 Duration을 오버라이드 합니다.
        /// </summary>
        [JsonProperty]
        public float AttackDuration { get; private set; }

        /// <summary>
        /// 사망한 적 캐릭터의 슬롯 위치로 카메라를 이동합니다.
        /// </summary>
        [JsonProperty]
        public bool AdjustCamera { get; private set; }

        /// <summary>
        /// 전열 몹 공격 Duration을 오버라이드 합니다
        /// </summary>
        [JsonProperty]
        public float BattlelineAttackDuration { get; private set; }
    }
}
