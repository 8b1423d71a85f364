/*
 * Sets up a ranged leader shot that queues a FireMultipleProjectileCombatLeaderMessage at the fire
 * time, with an optional start effect on the attacker. Missing timing and pivot entries fall back
 * to defaults instead of being required.
 */
using Melvezo;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class FireMultipleProjectileCombatLeaderMessage : CombatMessageBase
    {
    }

    public class MultipleProjectileCombatLeaderShot : RangeCombatShotBase
    {
        public MultipleProjectileCombatLeaderShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
        {
            if (Prefab.ContainsKey("Start"))
            {
                // For example, if there is no EffectStartTime, the start effect plays exactly at
                // OnFireStart.
                var effectTiming = Timing.GetOrDefault("EffectStartTime", OnFireStart);
                var pivot = Prefab.GetOrDefault("Pivot", null);
                TriggerMessage.PlayPrefabAt(messages, effectTiming, attacker, Prefab["Start"], pivot);
            }
            // This assignment replaces the base value rather than adding to it, and a missing
            // AttackStartTime sets it to 0.
            AttackStartTime = Timing.GetOrDefault("AttackStartTime", 0);
        }

        protected override void CreateProjectileMessage(float fireTiming)
        {
            TriggerMessage.CreateCustomMessage<FireMultipleProjectileCombatLeaderMessage>(messages, fireTiming, Data, Attacker, Defender);
        }
    }
}
