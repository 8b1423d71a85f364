/*
 * Leader attack that keeps every effect from DefaultSkillCombatLeader, whose constructor runs
 * first, and adds the OnHit prefab on the defender at HitStartTime, the same time GetHitTiming
 * reports.
 */
using ClientMV.Presentation;
using ClientMV.Data;

namespace ClientMV
{
    namespace DuelScene
    {
        /// <summary>
        /// ヘラリーダー攻撃
        /// </summary>
        public class HelaSkillCombatLeader : DefaultSkillCombatLeader
        {
            public HelaSkillCombatLeader(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
            {
                TriggerMessage.PlayPrefab(messages, Timing["HitStartTime"], defender, Prefab["OnHit"]);
            }
        }
    }
}
