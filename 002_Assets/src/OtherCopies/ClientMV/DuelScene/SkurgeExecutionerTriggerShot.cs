/*
 * Queues a start effect and the card's message at the opening time. The length is HitStartTime
 * plus one HitDelay per target, so two targets with 0.5 and 0.3 give 1.1.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
  public class SkurgeExecutionerTriggerShot : TriggerShotBase
  {
    public SkurgeExecutionerTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets)
      : base(trigger)
    {
      var timing = trigger.TriggerTiming;

      messages.Add(duration, new TriggerStartEffect
      {
        From = from,
        Trigger = trigger,
        HitBlinkList = targets,
      });

      messages.Add(duration, new SkurgeExecutionerTriggerMessage
      {
        From = from,
        Trigger = trigger,
        Targets = targets,
      });

      duration += timing["HitStartTime"] + timing["HitDelay"] * targets.Count;
    }
  }
}
