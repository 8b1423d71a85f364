/*
 * Sets up a ranged leader shot that reuses FireMultipleProjectileCombatLeaderMessage for its
 * projectile and adds an optional start effect on the attacker. It reports the base hit time
 * rather than a configured HitStartTime.
 */
using Melvezo;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class ThrowMultipleKnifeCombatLeaderShot : RangeCombatShotBase
    {
        public ThrowMultipleKnifeCombatLeaderShot(Data.CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
        {
            if (Prefab.ContainsKey("Start"))
            {
                // The start effect falls back to OnFireStart, and the pivot to null, when those
                // entries are missing.
                var effectTiming = Timing.GetOrDefault("EffectStartTime", OnFireStart);
                var pivot = Prefab.GetOrDefault("Pivot", null);
                TriggerMessage.PlayPrefabAt(messages, effectTiming, attacker, Prefab["Start"],
                    pivot);
            }
            // This replaces the base value, and sets it to 0 if AttackStartTime is absent.
            AttackStartTime = Timing.GetOrDefault("AttackStartTime", 0);
        }

        public override float GetHitTiming()
        {
            return OnHitStart;
        }
        
        protected override void CreateProjectileMessage(float fireTiming)
        {
            TriggerMessage.CreateCustomMessage<FireMultipleProjectileCombatLeaderMessage>(messages, fireTiming, Data, Attacker, Defender);
        }
    }
}
