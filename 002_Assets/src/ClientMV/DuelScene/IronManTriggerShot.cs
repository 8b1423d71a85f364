/*
 * Schedules a missile volley. A start effect is followed by one missile message that carries
 * EachMissileDelay and the bounce flag. The shot length is computed from that same delay, so the
 * stagger between missiles and the duration stay in step.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class MissileToCharacterMessage : TriggerPresentationMessageBase
    {
        /// <summary>
        /// This is the gap between consecutive missiles, copied from the EachMissileDelay timing.
        /// </summary>
        public float EachMissileDelay;
        public bool BounceUp;
    }

    public class IronManTriggerShot : TriggerShotBase
    {
        public IronManTriggerShot(
            TriggerPresentationData trigger,
            Slot from,
            List<Slot> targets,
            bool bounceUp) : base(trigger)
        {
            //使用するデータを取得
            var projectileData = trigger.ProjectileData.GetData(ProjectileType.Missile);
            
            //タイミングを取得
            var timing = trigger.TriggerTiming;

            messages.Add(duration, new TriggerStartEffect
            {
                From = from, // Slot型
                Trigger = trigger, // TriggerPresentationData型
                HitBlinkList = targets // Slotのリスト
            });

            messages.Add(duration, new MissileToCharacterMessage
            {
                From = from, // Slot型
                Trigger = trigger, // TriggerPresentationData型
                Targets = targets, // Slotのリスト
                EachMissileDelay = timing["EachMissileDelay"],
                BounceUp = bounceUp
            });
            
            // Example: FloatingDuration 0.5, EachMissileDelay 0.1, five targets and a 0.6 missile
            // flight give 0.5 + 0.5 + 0.6 + 0.1 = 1.7.
            duration += timing["FloatingDuration"] + timing["EachMissileDelay"] * targets.Count + projectileData.Duration + 0.1f;
        }
    }
}
