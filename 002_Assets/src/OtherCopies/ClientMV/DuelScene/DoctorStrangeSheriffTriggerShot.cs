/*
 * Three trigger shots that last the trigger duration. One blinks the source and targets, playing a
 * Start prefab at the source and a magic circle on the targets. One plays a Start prefab textured
 * from the source's character and sends resources from the source to the board. One hit-blinks the
 * targets with no source and sends a message centred on a slot.
 */
using System.Collections.Generic;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class DoctorStrangeSheriffTriggerShot : TriggerShotBase
    {
        public DoctorStrangeSheriffTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets)
            : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Effect);

            // Start plays on the source slot alone, and the magic circle on each target.
            TriggerMessage.PlayPrefab(messages, Timing["EffectStartTime"], from, Prefab["Start"]);
            TriggerMessage.PlayPrefab(messages, Timing["MagicCircleStartTime"], targets, Prefab["MagicCircle"]);
            duration += trigger.Duration;
        }
    }

    public class GooseGatherResourceTriggerShot : TriggerShotBase
    {
        public GooseGatherResourceTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, SetPlayerResourceCount setResource)
            : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Effect);

            // The spawned Start object takes the source character's texture under the name
            // billboard.
            TriggerMessage.PlayPrefab(messages, Timing["EffectStartTime"], from, Prefab["Start"],
                (obj) => MainTextureTargetContainer.Apply(obj, from.Character, "billboard"));

            // At FireResourceStartTime, resources fly from the source slot using the Pivot prefab.
            TriggerMessage.FireResourceToBoard(messages, Timing["FireResourceStartTime"],
                setResource, from, Prefab["Pivot"]);

            duration += trigger.Duration;
        }
    }

    public class AdorableDeadlinessTriggerShot : TriggerShotBase
    {
        public AdorableDeadlinessTriggerShot(TriggerPresentationData trigger, List<Slot> targets, Slot centerSlot) : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, null, targets, TargetBlinkType.Hit);
            messages.Add(duration, new AdorableDeadlinessTriggerMessage{CenterSlot = centerSlot, Targets = targets, Trigger = trigger});
            duration += trigger.Duration;
        }
    }
}
