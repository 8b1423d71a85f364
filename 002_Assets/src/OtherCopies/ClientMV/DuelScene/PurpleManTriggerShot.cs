/*
 * Queues a start effect with hit blinks and the card's message at the opening time, and ends the
 * shot at ChangeValueStartTime from the timing table rather than at trigger.Duration.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
  public class PurpleManTriggerShot : TriggerShotBase
  {
    public PurpleManTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
    {
      var timing = trigger.TriggerTiming;

      messages.Add(duration, new TriggerStartEffect
      {
        From = from,
        Trigger = trigger,
        HitBlinkList = targets,
      });

      messages.Add(duration, new PurpleManTriggerMessage
      {
        From = from,
        Targets = targets,
        Trigger = trigger,
      });

      duration += timing["ChangeValueStartTime"];
    }
  }
}
