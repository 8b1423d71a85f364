/*
 * Plays a hit blink on the targets with no source slot. It then plays the Start, Strike and Hit
 * prefabs and the damage on them, each at its own named timing.
 */
using System.Collections.Generic;
using EvtaRel.Duel;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class EnergizedStrikeTriggerShot : TriggerShotBase
    {
        public EnergizedStrikeTriggerShot(TriggerPresentationData trigger, List<Slot> targets)
            : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, null, targets, TargetBlinkType.Hit);

            // These times come straight from the timing table and are not offset by duration.
            TriggerMessage.PlayPrefab(messages, Timing["EffectStartTime"], targets, Prefab["Start"]);
            TriggerMessage.PlayPrefab(messages, Timing["StrikeStartTime"], targets, Prefab["Strike"]);
            TriggerMessage.PlayPrefab(messages, Timing["HitEffectStartTime"], targets, Prefab["Hit"]);
            TriggerMessage.PlayDamaged(messages, Timing["HitStartTime"], targets, Trigger.HitData);

            duration += trigger.Duration;
        }
    }
}
