/*
 * Ranged leader attack whose timing and prefab entries are all required. Start plays on the
 * attacker relative to Pivot at EffectStartTime, a single-beam message goes out at ShootStartTime,
 * and Hit plays on the defender at HitStartTime.
 */
using ClientMV.Presentation;
using ClientMV.Data;

namespace ClientMV
{
    namespace DuelScene
    {
        /// <summary>
        /// 蜘蛛女リーダー攻撃
        /// </summary>
        public class SpiderWomanCombatLeaderShot : RangeCombatShotBase
        {
            public SpiderWomanCombatLeaderShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
            {
                TriggerMessage.PlayPrefabAt(messages, Timing["EffectStartTime"], attacker, Prefab["Start"], Prefab["Pivot"]);
                TriggerMessage.CreateCustomMessage<FireSingleBeamCombatMessage>(messages, Timing["ShootStartTime"], data, attacker, defender);
                TriggerMessage.PlayPrefab(messages, Timing["HitStartTime"], defender, Prefab["Hit"]);
            }

            /// <summary>
            /// Left empty, so this method creates no projectile message.
            /// </summary>
            protected override void CreateProjectileMessage(float startTime)
            {
                //投影物無し
            }

            /// <summary>
            /// Reads HitStartTime through Data.Timing, the same entry the Hit effect is scheduled
            /// by.
            /// </summary>
            public override float GetHitTiming()
            {
                return this.Data.Timing["HitStartTime"];
            }
        }
    }
}
