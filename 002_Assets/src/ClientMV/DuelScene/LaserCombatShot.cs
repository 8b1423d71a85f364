/*
 * Builds a ranged laser. One LaserCombatMessage is queued at time zero with the attacker slot, the
 * defender's center and the fire start as LaserStartTime, and a hit effect plays at HitStartTime.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class LaserCombatMessage : PresentationMessageBase
    {
        public Slot From;
        public CombatPresentationData Data;
        public Vector3 TargetPosition;
        public float LaserStartTime;
    }
    public class LaserCombatShot : RangeCombatShotBase
    {
        public LaserCombatShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
        {
            messages.Add(0, new LaserCombatMessage
            {
                From = attacker.GetSlot(),
                TargetPosition = defender.GetCenterPosition(),
                Data = data,
                LaserStartTime = OnFireStart
            });
            TriggerMessage.PlayPrefab(messages, data.Timing["HitStartTime"], defender, data.Prefab["Hit"]);
        }

        /// <summary>
        /// Left empty, so this hook adds no projectile message; the laser message above covers the
        /// shot.
        /// </summary>
        protected override void CreateProjectileMessage(float duration)
        {
        }

        public override float GetHitTiming()
        {
            return Data.Timing["HitStartTime"];
        }
    }
}
