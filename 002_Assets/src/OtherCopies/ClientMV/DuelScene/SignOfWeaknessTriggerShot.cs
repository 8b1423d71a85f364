/*
 * Queues hit blinks and a simple hit message on the targets at the same time, and gives the shot
 * only a 0.1 length, so the next shot starts almost at once.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
  public class SignOfWeaknessTriggerShot : TriggerShotBase
  {
    public SignOfWeaknessTriggerShot(TriggerPresentationData trigger, List<Slot> targets) : base(trigger)
    {
      messages.Add(duration, new TriggerStartEffect
      {
        Trigger = trigger,
        HitBlinkList = targets,
      });

      SimpleHitMessage message = new SimpleHitMessage
      {
        Targets = targets,
        Trigger = trigger,
      };

      messages.Add(duration, message);
      duration += 0.1f;
    }
  }
}
