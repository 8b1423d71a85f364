/*
 * Hit-blinks the targets, then fires SmartMissileTriggerMessage_Remake once the running time
 * reaches AttackStartTime. The Missile projectile entry supplies the flight duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class SmartMissileTriggerShot_Remake : TriggerShotBase
    { 
        public SmartMissileTriggerShot_Remake(TriggerPresentationData trigger,List<Slot> targets) : base(trigger)
        {
            var data = trigger.ProjectileData.GetData(ProjectileType.Missile);
            var timing = trigger.TriggerTiming;

            messages.Add(duration, new TriggerStartEffect() { Trigger = trigger, HitBlinkList = targets });

            duration = duration + timing["AttackStartTime"];

            messages.Add(duration, new SmartMissileTriggerMessage_Remake() { Trigger = trigger, Targets = targets });

            duration = duration + timing["AfterHitDelay"];

            // The tail is AfterHitDelay, plus the flight duration, plus one delay per missile. For
            // example, 0.3 + 0.8 + 0.1 × 4 missiles adds 1.5.
            duration = duration + data.Duration + (timing["EachMissileDelay"] * timing["MissileCount"]);
        }
    }
}
