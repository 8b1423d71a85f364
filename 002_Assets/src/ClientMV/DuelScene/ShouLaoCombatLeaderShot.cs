/*
 * Range leader shot like RangeCombatAtPivotShot but with no pivot. It plays an optional "Start" on
 * the attacker at EffectStartTime, or at OnFireStart when that timing is absent, then sets
 * AttackStartTime (0 if absent) and plays "Hit" at OnHitStart.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using Melvezo;

namespace ClientMV.DuelScene
{
    public class ShouLaoCombatLeaderShot : RangeCombatShotBase
    {
        public ShouLaoCombatLeaderShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender)
            : base(data, attacker, defender)
        {
            var prefab = data.Prefab;
            var timing = data.Timing;

            // Only "Hit" is required; without "Start" no effect plays on the attacker.
            if (prefab.ContainsKey("Start"))
            {
                var effectStart = timing.GetOrDefault("EffectStartTime", OnFireStart);

                TriggerMessage.PlayPrefab(messages, effectStart, attacker, Prefab["Start"]);
            }

            AttackStartTime = timing.GetOrDefault("AttackStartTime", 0.0f);
			
            TriggerMessage.PlayPrefab(messages, OnHitStart, defender, data.Prefab["Hit"]);
        }
    }
}
