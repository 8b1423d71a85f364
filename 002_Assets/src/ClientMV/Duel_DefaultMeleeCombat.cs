/*
 * Default melee attack. The attack start time is shifted by the data's AttackStartTime, and each
 * prefab is played on the attacker or the defender depending on its key.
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
        /// 近接攻撃のデフォルト
        /// </summary>
        public class DefaultMeleeCombat : MeleeCombatShotBase
        {
            public DefaultMeleeCombat(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
            {
                AttackStartTime += data.Timing.GetOrDefault("AttackStartTime", 0.0f);

                float effectStartTime = Timing.GetOrDefault("EffectStartTime", 0.0f);
                float hitTime = OnHitStart + Timing.GetOrDefault("HitDelay", 0.0f);
                TriggerPrefab pivot = Prefab.GetOrDefault("Pivot", null);
                // Keys containing Start play on the attacker at EffectStartTime, relative to the
                // Pivot prefab. Keys containing Hit play on the defender at OnHitStart plus
                // HitDelay, and a key containing both plays twice. Missing timings count as 0.
                foreach (var pair in Prefab.Keys)
                {
                    if (pair.Contains("Start"))
                    {
                        TriggerMessage.PlayPrefabAt(messages, effectStartTime, attacker, Prefab[pair], pivot);
                    }

                    if (pair.Contains("Hit"))
                    {
                        TriggerMessage.PlayPrefab(messages, hitTime, defender, Prefab[pair]);
                    }
                }
            }
        }
    }
}
