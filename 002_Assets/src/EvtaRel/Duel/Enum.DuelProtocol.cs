using System.Reflection.Emit;
using EvtaRel.Data;
using Newtonsoft.Json;

namespace EvtaRel.Duel
{
    // 리더스킬의 플래그
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum LeaderFlag
    {
        /// <summary>
        /// Serialized by name through StringEnumConverter, so renaming a member changes the stored
        /// text and breaks saved data that uses the old name.
        /// </summary>
        OnMyTurnStartProcessed,     // 나/상대 방의 턴 시작시점 처리 여부
        OnOpponentTurnStartProcessed,
        RecentUsedCardCost,         // 최근 사용한 카드가가진 코스트
        ProcessLeaderAfterBattleLineAttack,    // 전열 리더 공격 시전 처리여부
        ProcessLeaderAfterBattleLineAttacked,  // 전열 리더 피격 시전 처리여부
        MarkAfterMovedLeaderSkill,    // 리더스킬 이전처리 여부.
    }
}
