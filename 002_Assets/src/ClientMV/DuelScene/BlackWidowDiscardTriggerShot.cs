/*
 * Plays the start effect on the source slot together with BlackWidowDiscardTriggerMessage, which
 * carries the list of card IDs passed in. The running time then grows by trigger.Duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class BlackWidowDiscardTriggerShot : TriggerShotBase
    {
        public BlackWidowDiscardTriggerShot(TriggerPresentationData trigger, Slot from, List<int> cardIDList) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect() { From = from, Trigger = trigger });
            messages.Add(duration, new BlackWidowDiscardTriggerMessage() { From = from, Trigger = trigger, CardIDList = cardIDList });
            duration = duration + trigger.Duration;
        }
    }
}
