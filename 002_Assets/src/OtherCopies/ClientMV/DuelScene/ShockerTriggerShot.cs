/*
 * Three trigger shots for area hits, each queuing a start effect and a card message at the opening
 * time. The two Shocker variants build their message first and take the length from its trigger's
 * HitStartTime plus a fixed 0.5, while Electro uses trigger.Duration.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
  public class ShockerTriggerShot : TriggerShotBase
  {
    public ShockerTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
    {
      ShockerTriggerMessage message = new ShockerTriggerMessage
      {
        From = from,
        Targets = targets,
        Trigger = trigger
      };

      messages.Add(duration, new TriggerStartEffect
      {
        From = from,
        Trigger = trigger,
        HitBlinkList = targets,
      });

      messages.Add(duration, message);

      // The shot ends half a unit after the hit starts; for example, a HitStartTime of 1.2 adds
      // 1.7.
      duration += message.Trigger.TriggerTiming["HitStartTime"] + 0.5f;
    }
  }

  public class ShockerHomecommingTriggerShot : TriggerShotBase
  {
    public ShockerHomecommingTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
    {
      ShockerHomecommingTriggerMessage message = new ShockerHomecommingTriggerMessage
      {
        From = from,
        Targets = targets,
        Trigger = trigger
      };

      messages.Add(duration, new TriggerStartEffect
      {
        From = from,
        Trigger = trigger,
        HitBlinkList = targets,
      });

      messages.Add(duration, message);

      // Same length rule as the Shocker shot above; the two differ only in the message type.
      duration += message.Trigger.TriggerTiming["HitStartTime"] + 0.5f;
    }
  }

  public class ElectroTriggerShot : TriggerShotBase
  {
    public ElectroTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
    {
      messages.Add(duration, new TriggerStartEffect
      {
        From = from,
        HitBlinkList = targets,
        Trigger = trigger,
      });

      messages.Add(duration, new ElectroTriggerMessage
      {
        From = from,
        Targets = targets,
        Trigger = trigger
      });

      duration += trigger.Duration;
    }
  }
}
