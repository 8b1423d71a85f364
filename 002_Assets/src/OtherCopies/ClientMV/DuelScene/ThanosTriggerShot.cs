/*
 * Groups several trigger shots for cards that each use one message. Each shot queues a start
 * effect, mostly with hit blinks, and one card-specific message at the opening time, then advances
 * duration by a length built from the trigger's timing table. The formula differs per card, and
 * several formulas scale with the target count. Optional timing entries are read with GetOrDefault
 * and count as zero when absent, and RaidandCapture also reads battlefield state when it is
 * constructed.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using ClientMV.UI.Popup;
using EvtaRel.Duel.Execution;
using Melvezo;
using UnityEngine;

namespace ClientMV.DuelScene
{
  public class ThanosTriggerShot : TriggerShotBase
  {
    public ThanosTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
    {
      messages.Add(duration, new TriggerStartEffect
      {
        From = from,
        HitBlinkList = targets,
        Trigger = trigger,
      });

      var triggerMessage = new ThanosTriggerMessage
      {
        From = from,
        Trigger = trigger,
        Targets = targets,
      };
      messages.Add(duration, triggerMessage);

      // One effect delay falls between each pair of targets: with EachEffectStartTime 0.5,
      // EachEffectDelay 0.2, EachEffectDuration 1 and three targets, the length is 0.5 + 0.4 + 1 =
      // 1.9. Max keeps the delay term at zero for an empty target list.
      duration += trigger.TriggerTiming["EachEffectStartTime"] +
                 trigger.TriggerTiming["EachEffectDelay"] * Mathf.Max(0, targets.Count - 1) +
                 trigger.TriggerTiming["EachEffectDuration"];
    }
  }

  public class YmirTriggerShot : TriggerShotBase
  {
    public YmirTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
    {
      var timing = trigger.TriggerTiming;

      messages.Add(duration, new TriggerStartEffect
      {
        From = from,
        EffectBlinkList = targets,
        Trigger = trigger,
      });

      messages.Add(duration, new YmirTriggerMessage
      {
        From = from,
        Trigger = trigger,
        Targets = targets,
      });

      // The length stops at DecreseStatusStartTime from the timing table.
      duration += timing["DecreseStatusStartTime"];
    }
  }

  public class DoctorOctopusTriggerShot : TriggerShotBase
  {
    public DoctorOctopusTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
    {
      var timing = trigger.TriggerTiming;
      messages.Add(duration, new TriggerStartEffect
      {
        From = from,
        HitBlinkList = targets,
        Trigger = trigger,
      });

      var triggerMessage = new DoctorOctopusTriggerMessage
      {
        From = from,
        Trigger = trigger,
        Targets = targets,
      };
      messages.Add(duration, triggerMessage);

      // The length covers the arm start and one hit delay plus a 0.1 tail, and does not depend on
      // the target count.
      duration += timing["RobotArmsStartTime"] + timing["HitDelay"] + 0.1f;
    }
  }

  public class VenomEdwardBrockTriggerShot : TriggerShotBase
  {
    public VenomEdwardBrockTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets,
      EvtaRel.Duel.Execution.TriggerExecution execution, EvtaRel.Duel.Duel duel, int sourceId) : base(trigger)
    {
      var timing = trigger.TriggerTiming;

      messages.Add(duration, new TriggerStartEffect
      {
        From = from,
        HitBlinkList = targets,
        Trigger = trigger,
      });

      messages.Add(duration, new VenomEdwardBrockTriggerMessage
      {
        Trigger = trigger,
        From = from,
        Targets = targets,
      });

      // The length runs to EndEffectStartTime plus 0.1.
      duration += timing["EndEffectStartTime"] + 0.1f;
    }
  }

  public class PunisherTriggerShot : TriggerShotBase
  {
    public PunisherTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
    {
      var timing = trigger.TriggerTiming;

      messages.Add(duration, new TriggerStartEffect
      {
        From = from,
        HitBlinkList = targets,
        Trigger = trigger,
      });

      var triggerMessage = new PunisherTriggerMessage
      {
        Trigger = trigger,
        From = from,
        Targets = targets,
      };

      messages.Add(duration, triggerMessage);

      duration += timing["ShotStartTime"];
      // EachTargetDelay is optional: when the table lacks it, the target count adds nothing.
      duration += timing.GetOrDefault("EachTargetDelay", 0) * targets.Count;
      duration += timing["BulletDuration"] + 0.1f;
    }
  }

  public class KickedOutTriggerShot : TriggerShotBase
  {
    public KickedOutTriggerShot(TriggerPresentationData trigger, List<Slot> targets) : base(trigger)
    {
      var timing = trigger.TriggerTiming;

      messages.Add(duration, new TriggerStartEffect
      {
        HitBlinkList = targets,
        Trigger = trigger,
      });

      var triggerMessage = new KickedOutTriggeMessage()
      {
        Targets = targets,
        Trigger = trigger,
      };

      messages.Add(duration, triggerMessage);

      // The shot ends at SlotBreakTime.
      duration += timing["SlotBreakTime"];
    }
  }

  public class PumpkinBombDeliveryTriggerShot : TriggerShotBase
  {
    public PumpkinBombDeliveryTriggerShot(TriggerPresentationData trigger, List<Slot> targets) : base(trigger)
    {
      var timing = trigger.TriggerTiming;

      messages.Add(duration, new TriggerStartEffect
      {
        HitBlinkList = targets,
        Trigger = trigger,
      });

      var triggerMessage = new PumpkinBombDeliveryTriggerMessage()
      {
        Trigger = trigger,
        Targets = targets,
      };

      messages.Add(duration, triggerMessage);

      // Adds one EachBombDelay per target and one BombDuration: for three targets with delays of
      // 0.2, a duration of 0.8 and an EffectStartTime of 0.5, the length is 0.5 + 0.6 + 0.8 + 0.1
      // = 2.0.
      duration += timing["EffectStartTime"] + timing["EachBombDelay"] * targets.Count + timing["BombDuration"] + 0.1f;
    }
  }

  public class RaidandCaptureTriggerShot : TriggerShotBase
  {
    public RaidandCaptureTriggerShot(TriggerPresentationData trigger, List<Slot> targets) : base(trigger)
    {
      // The spike state is read once, when the shot is built, and stored in the message as a bool,
      // so later battlefield changes do not reach it.
      var field = Melvezo.GameSystem.FindModule<BattlefieldModule>();

      messages.Add(duration, new TriggerStartEffect
      {
        HitBlinkList = targets,
        Trigger = trigger,
      });

      var triggerMessage = new RaidandCaptureTriggerMessage
      {
        Targets = targets,
        Trigger = trigger,
        IsSpikeBroken = field.IsSpikeBroken
      };

      messages.Add(duration, triggerMessage);

      duration += trigger.Duration;
    }
  }

  public class SharpshootersArrowTriggerShot : TriggerShotBase
  {
    public SharpshootersArrowTriggerShot(TriggerPresentationData trigger, List<Slot> targets, string sourceName) : base(trigger)
    {
      var timing = trigger.TriggerTiming;

      messages.Add(duration, new TriggerStartEffect
      {
        HitBlinkList = targets,
        Trigger = trigger,
      });

      var triggerMessage = new SharpshootersArrowTriggerMessage()
      {
        Targets = targets,
        Trigger = trigger,
        SourceCardName = sourceName,
      };

      messages.Add(duration, triggerMessage);

      // The arrow's flight time comes from the trigger's current projectile data, so changing the
      // projectile changes the shot's length.
      var projectileDuration = trigger.ProjectileData.CurrentProjectileData.Duration;

      duration += timing["ArrowStartTime"] + projectileDuration + timing.GetOrDefault("ArrowDelay", 0) + 0.1f;
    }
  }

  public class TargetLockedTriggerShot : TriggerShotBase
  {
    public TargetLockedTriggerShot(TriggerPresentationData trigger, List<Slot> targets, string sourceName) : base(trigger)
    {
      var timing = trigger.TriggerTiming;

      messages.Add(duration, new TriggerStartEffect
      {
        HitBlinkList = targets,
        Trigger = trigger,
      });

      var triggerMessage = new TargetLockedTriggerMessage()
      {
        Targets = targets,
        Trigger = trigger,
        SourceCardName = sourceName,
      };

      messages.Add(duration, triggerMessage);

      var projectileDuration = trigger.ProjectileData.CurrentProjectileData.Duration;

      // Same length rule as the arrow shot above: ArrowStartTime plus the flight time, an optional
      // ArrowDelay that defaults to zero, and 0.1.
      duration += timing["ArrowStartTime"] + projectileDuration + timing.GetOrDefault("ArrowDelay", 0) + 0.1f;
    }
  }

  public class FirstAidTriggerShot : TriggerShotBase
  {
    public FirstAidTriggerShot(List<Slot> targets, TriggerPresentationData trigger, Slot from, EvtaRel.Data.TriggerType type) : base(trigger)
    {
      // The targets are effect-blinked rather than hit-blinked, and the length is TotalDuration
      // from the timing table.
      messages.Add(duration, new TriggerStartEffect
      {
        From = from,
        EffectBlinkList = targets,
        Trigger = trigger,
      });

      messages.Add(duration, new FirstAidTriggerMessage
      {
        Targets = targets,
        Trigger = trigger,
      });

      duration += trigger.TriggerTiming["TotalDuration"];
    }
  }
}
