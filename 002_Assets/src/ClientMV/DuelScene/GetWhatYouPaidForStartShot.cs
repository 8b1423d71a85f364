/*
 * Opens the effect by blinking every target as a hit and playing the Start prefab on them at the
 * same moment, then extends the shot by the trigger's duration.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Domain;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class GetWhatYouPaidForStartShot : TriggerShotBase
    {
        public GetWhatYouPaidForStartShot(TriggerPresentationData trigger, List<Slot> targets) : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, null, targets, TargetBlinkType.Hit);
            TriggerMessage.PlayPrefab(messages, duration, targets, Prefab["Start"]);

            duration += trigger.Duration;
        }
    }
}
