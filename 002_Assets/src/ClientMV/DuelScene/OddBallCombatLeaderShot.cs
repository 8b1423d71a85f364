/*
 * Schedules the OddBall leader skill. A start effect plays on the attacker at EffectStartTime,
 * then an OddBallCombatLeaderMessage starts at the current timeline end, carrying the defender
 * itself rather than a position.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class OddBallCombatLeaderMessage : PresentationMessageBase
    {
        public Slot From;
        public CombatPresentationData Data;
        public CombatTargetData Defender;
    }
    public class OddBallCombatLeaderShot : SkillCombatShotBase
    {
        public OddBallCombatLeaderShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
        {
            var timing = data.Timing;
            TriggerMessage.PlayPrefab(messages, timing["EffectStartTime"], attacker, data.Prefab["Start"]);
            messages.Add(duration, new OddBallCombatLeaderMessage
            {
                From = attacker.GetSlot(),
                Defender = defender,
                Data = data
            });
        }

        /// <summary>
        /// Reports HitStartTime even though this class schedules no hit effect of its own.
        /// </summary>
        public override float GetHitTiming()
        {
            return Data.Timing["HitStartTime"];
        }
    }
}
