/*
 * Presents a fire column on target slots in stages. Source and targets blink as hit, aim and shoot
 * effects play on the targets, then damage from the trigger's hit data lands, each at its named
 * time. The shot lasts trigger.Duration whatever the stage times are.
 */
using System.Collections.Generic;
using ClientMV.Data;

namespace ClientMV.DuelScene
{
    public class CrossbonesFireColumnTriggerShot : ClientMV.Presentation.TriggerShotBase
    {
        public CrossbonesFireColumnTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) :
            base(trigger)
        {
            ClientMV.Presentation.TriggerMessage.PlayBlink(messages, duration, trigger, from, targets,
                ClientMV.Presentation.TargetBlinkType.Hit);
            
            ClientMV.Presentation.TriggerMessage.PlayPrefab(messages, Timing["AimStartTime"], targets, Prefab["Aim"]);
            ClientMV.Presentation.TriggerMessage.PlayPrefab(messages, Timing["ShootStartTime"], targets, Prefab["Shoot"]);
            ClientMV.Presentation.TriggerMessage.PlayDamaged(messages, Timing["HitStartTime"], targets, trigger.HitData);
            
            duration += trigger.Duration;
        }
    }
}
