/*
 * Ranged leader attack whose timing and prefab entries are all required. The Start effect plays on
 * the attacker, relative to Pivot, at EffectStartTime, and at ShootStartTime a single-beam message
 * and the OnShoot effect are queued together.
 */
using ClientMV.Presentation;
using ClientMV.Data;

namespace ClientMV
{
    namespace DuelScene
    {
        /// <summary>
        /// ナイトメアリーダー攻撃
        /// </summary>
        public class NightmareCombatLeaderShot : RangeCombatShotBase
        {
            public NightmareCombatLeaderShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
            {
                TriggerMessage.PlayPrefabAt(messages, Timing["EffectStartTime"], attacker, Prefab["Start"], Prefab["Pivot"]);
                TriggerMessage.CreateCustomMessage<FireSingleBeamCombatMessage>(messages, Timing["ShootStartTime"], data, attacker, defender);
                TriggerMessage.PlayPrefab(messages, Timing["ShootStartTime"], attacker, Prefab["OnShoot"]);
                // The defender's Hit effect uses EffectStartTime rather than HitStartTime, so it
                // begins together with the attacker's Start effect.
                TriggerMessage.PlayPrefab(messages, Timing["EffectStartTime"], defender, Prefab["Hit"]);
            }

            /// <summary>
            /// Left empty, so no projectile message is created through this method.
            /// </summary>
            protected override void CreateProjectileMessage(float startTime)
            {
                // 投影物作らない
            }

            public override float GetHitTiming()
            {
                return Timing["HitStartTime"];
            }
        }
    }
}
