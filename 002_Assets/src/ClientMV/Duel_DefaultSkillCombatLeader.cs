/*
 * Default leader attack. Each prefab whose key contains Start plays on the attacker at
 * EffectStartTime (0 if absent), relative to the Pivot prefab, and each key containing Hit plays
 * on the defender.
 */
using System;
using ClientMV.Presentation;
using ClientMV.Data;
using Melvezo;

namespace ClientMV
{
    namespace DuelScene
    {
        /// <summary>
        /// リーダー攻撃デフォルト
        /// </summary>
        public class DefaultSkillCombatLeader : SkillCombatShotBase
        {
            public DefaultSkillCombatLeader(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
            {
                var pivot = Prefab.GetOrDefault("Pivot", null);
                foreach (var pair in data.Prefab.Keys)
                {
                    if (pair.Contains("Start"))
                    {
                        var startTime = this.Timing.GetOrDefault("EffectStartTime", 0.0f);
                        TriggerMessage.PlayPrefabAt(messages, startTime, attacker, Prefab[pair], pivot);
                    }

                    if (pair.Contains("Hit"))
                    {
                        // Unlike EffectStartTime, HitEffectStartTime has no default here and has
                        // to be present in the timing data.
                        TriggerMessage.PlayPrefab(messages, Timing["HitEffectStartTime"], defender, Prefab[pair]);
                    }
                }
            }

            /// <summary>
            /// CombatEachOtherShot lines up hits using this value, which comes from the
            /// HitStartTime timing entry.
            /// </summary>
            public override float GetHitTiming()
            {
                return Timing["HitStartTime"];
            }
        }
    }
}
