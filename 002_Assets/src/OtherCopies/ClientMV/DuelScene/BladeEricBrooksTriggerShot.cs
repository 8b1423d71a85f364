/*
 * Queues hit blinks on the targets and a card-specific message at the same opening time through
 * helper calls, then makes the shot last the trigger's own duration.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
  public class BladeEricBrooksTriggerShot : TriggerShotBase
  {
    public BladeEricBrooksTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
    {
      TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Hit);
      TriggerMessage.CreateCustomMessage<BladeEricBrooksTriggerMessage>(messages, duration, trigger, from, targets, null);
      duration += trigger.Duration;
    }
  }
}
