/*
 * Skill leader attack that plays the Start effect at both pivots. It then fires one projectile
 * from the left pivot and a second from the right, and each spawns the Hit effect on the defender
 * when it arrives.
 */
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class KidLokiCombatLeaderShot : SkillCombatShotBase
    {
        public KidLokiCombatLeaderShot(Data.CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender)
            : base(data, attacker, defender)
        {
            var firstShootStartTime = Data.Timing["FirstShootStartTime"];
            var secondShootStartTime = Data.Timing["SecondShootStartTime"];
            var startTime = Data.Timing["EffectStartTime"];

            var startPrefab = Data.Prefab["Start"];
            var leftPivot = Data.Prefab["LeftPivot"];
            var rightPivot = Data.Prefab["RightPivot"];
            
            TriggerMessage.PlayPrefabAt(messages, startTime, Attacker, startPrefab, leftPivot);
            TriggerMessage.PlayPrefabAt(messages, startTime, Attacker, startPrefab, rightPivot);
            
            // The callbacks run on arrival, so the two hits follow the two shot times.
            TriggerMessage.FireCombatProjectile(messages, firstShootStartTime, attacker, defender
                , Data.ProjectileData, leftPivot, null, ((startPos, endPos) =>
                {
                    TriggerMessage.Module.PlayPrefab(Defender, Prefab["Hit"]);
                }));

            TriggerMessage.FireCombatProjectile(messages, secondShootStartTime, attacker, defender
                , Data.ProjectileData, rightPivot, null, ((startPos, endPos) =>
                {
                    TriggerMessage.Module.PlayPrefab(Defender, Prefab["Hit"]);
                }));
        }

        /// <summary>
        /// Skill shots carry no ProjectileDuration, so the flight time is read from the projectile
        /// data directly; for example, first shot 0.3 plus flight 0.5 gives a hit at 0.8.
        /// </summary>
        public override float GetHitTiming()
        {
            return Data.Timing["FirstShootStartTime"] +
                   Data.ProjectileData.CurrentProjectileData.Duration;
        }
    }
}
