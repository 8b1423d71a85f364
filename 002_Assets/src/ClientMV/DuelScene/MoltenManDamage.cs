/*
 * Presents a damage trigger. It plays an effect blink on the targets and a start prefab at the
 * source slot. At the hit timing, it applies damage to every target using the trigger's hit data
 * and hit prefab. The trigger's duration is then added to the shot.
 */
using EvtaRel.Duel;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class MoltenManDamage : TriggerShotBase
    {
        public MoltenManDamage(TriggerPresentationData trigger, Slot from, System.Collections.Generic.List<Slot> targets) : base(trigger)
        {
            TriggerMessage.PlayBlink( messages, Timing["TriggerBlinkStartTime"], trigger, from, targets, ClientMV.Presentation.TargetBlinkType.Effect );
            TriggerMessage.PlayPrefab( messages, Timing[ "StartTime" ], from, Prefab[ "StartEffect" ] );
            TriggerMessage.PlayDamaged(messages, Timing["HitStartTime"], targets, trigger.HitData, Prefab["HitEffect"]);

            duration += trigger.Duration;
        }
    }
}
