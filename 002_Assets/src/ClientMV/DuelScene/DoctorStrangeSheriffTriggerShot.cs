/*
 * Presents a magic-circle trigger. Source and targets blink as an effect, a start effect plays on
 * the source, then a magic circle plays on each target. The shot lasts the trigger's duration.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class DoctorStrangeSheriffTriggerShot : TriggerShotBase
    {
        public DoctorStrangeSheriffTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) :
            base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Effect);
            TriggerMessage.PlayPrefab(messages, Timing["EffectStartTime"], from, Prefab["Start"]);
            TriggerMessage.PlayPrefab(messages, Timing["MagicCircleStartTime"], targets, Prefab["MagicCircle"]);
            
            duration += trigger.Duration;
        }
    }
}
