/*
 * Builds a ranged web shot. The projectile hook queues a SpiderWebCombatLeaderMessage with the
 * attacker data and the defender's center, while the constructor adds the hit effect at
 * HitStartTime.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class SpiderWebCombatLeaderMessage : PresentationMessageBase
    {
        /// <summary>
        /// Holds the whole attacker data, not only its slot.
        /// </summary>
        public CombatTargetData Attacker;
        public Vector3 TargetPosition;
        public CombatPresentationData Data;
    }

    public class SpiderWebCombatLeaderShot : RangeCombatShotBase
    {
        public SpiderWebCombatLeaderShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
        {
            TriggerMessage.PlayPrefab(messages, Timing["HitStartTime"], defender, Prefab["Hit"]);
        }

        /// <summary>
        /// The parameter is used as the message's start time.
        /// </summary>
        protected override void CreateProjectileMessage(float duration)
        {
            messages.Add(duration, new SpiderWebCombatLeaderMessage()
            {
                Attacker = Attacker,
                TargetPosition = Defender.GetCenterPosition(),
                Data = Data
            });
        }
        public override float GetHitTiming()
        {
            return Data.Timing["HitStartTime"];
        }
    }
}
