/*
 * Queues a start effect and the card's message on the targets, and lasts trigger.Duration. When
 * the trigger type is KnockOut, a groggy effect on the source is queued first at the same time,
 * ahead of the start effect.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using Melvezo;

namespace ClientMV.DuelScene
{
  public class TyphoidMaryTriggerShot : TriggerShotBase
  {
    public TyphoidMaryTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, EvtaRel.Data.TriggerType type) : base(trigger)
    {
      if (type == EvtaRel.Data.TriggerType.KnockOut)
      {
        messages.Add(duration, new TriggerGroggyEffect
        {
          From = from,
          Trigger = trigger,
        });
      }

      var timing = trigger.TriggerTiming;

      messages.Add(duration, new TriggerStartEffect
      {
        From = from,
        Trigger = trigger,
        HitBlinkList = targets,
      });

      messages.Add(duration, new TyphoidMaryTriggerMessage
      {
        From = from,
        Targets = targets,
        Trigger = trigger,
      });

      duration += trigger.Duration;
    }
  }
}
