/*
 * Queues a start effect with hit blinks and the card's message together at the opening time, then
 * lengthens the shot by trigger.Duration so the next shot waits for it to finish.
 */
using System.Collections.Generic;
using System.Linq;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
  public class SandmanTriggerShot : TriggerShotBase
  {
    public SandmanTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
    {
      messages.Add(duration, new TriggerStartEffect
      {
        From = from,
        Trigger = trigger,
        HitBlinkList = targets,
      });

      messages.Add(duration, new SandmanTriggerMessage
      {
        From = from,
        Targets = targets,
        Trigger = trigger,
      });

      duration += trigger.Duration;
    }
  }
}
