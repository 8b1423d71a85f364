/*
 * Holds many small trigger shots, most of which queue a start effect that blinks the targets and
 * then a card-specific message with the same source, targets and trigger at the opening time. Each
 * then extends duration so the next shot waits for the animation. They differ in which blink list
 * they use and in how they derive the length: either trigger.Duration or a sum of named entries
 * from the trigger's timing table, sometimes scaled by the target count. PhalanxVirus also merges
 * shots built from execution results at fixed offsets and may queue a character removal.
 */
using System.Collections.Generic;
using ClientMV.Data;
using EvtaRel.Duel.Execution;
using Random = UnityEngine.Random;
using System;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
  public class CombinedWillpowerTriggerShot : TriggerShotBase
  {
    public CombinedWillpowerTriggerShot(TriggerPresentationData trigger, List<Slot> targets) : base(trigger)
    {
      // No source slot is given here; the targets get an effect blink rather than a hit blink.
      messages.Add(duration, new TriggerStartEffect
      {
        EffectBlinkList = targets,
        Trigger = trigger,
      });

      messages.Add(duration, new CombinedWillpowerTriggerMessage
      {
        Targets = targets,
        Trigger = trigger,
      });

      duration += trigger.Duration;
    }
  }

  public class AsgardianHerbsTriggerShot : TriggerShotBase
  {
    public AsgardianHerbsTriggerShot(TriggerPresentationData trigger, List<Slot> targets) : base(trigger)
    {
      var timing = trigger.TriggerTiming;
      float sinceTime = 0;

      messages.Add(sinceTime, new TriggerStartEffect
      {
        EffectBlinkList = targets,
        Trigger = trigger,
      });

      messages.Add(sinceTime, new AsgardianHerbsTriggerMessage
      {
        Trigger = trigger,
        Targets = targets,
      });

      // The length comes from the timing table's TotalDuration, not from trigger.Duration.
      duration += timing["TotalDuration"];
    }
  }

  public class AncientOneYaoTriggerShot : TriggerShotBase
  {
    public AncientOneYaoTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
    {
      messages.Add(duration, new TriggerStartEffect
      {
        From = from,
        Trigger = trigger,
      });

      messages.Add(duration, new AncientOneTriggerMessage
      {
        From = from,
        Targets = targets,
        Trigger = trigger,
      });

      duration += trigger.Duration;
    }
  }

  public class DestroyerTriggerShot : TriggerShotBase
  {
    public DestroyerTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
    {
      var timing = trigger.TriggerTiming;

      // The targets go in HitBlinkList, so this trigger blinks them as hits rather than as
      // effects.
      messages.Add(duration, new TriggerStartEffect
      {
        From = from,
        Trigger = trigger,
        HitBlinkList = targets,
      });

      messages.Add(duration, new DestroyerTriggerMessage
      {
        From = from,
        Targets = targets,
        Trigger = trigger,
      });

      duration += timing["TotalDuration"];
    }
  }

  public class PhalanxVirusTriggerShot : UnrolledShotBase
  {
    public PhalanxVirusTriggerShot(TriggerPresentationData trigger, Slot centerTarget, List<Slot> targets, bool isCenterDead, SetCharacterHp firstSetHpExecution, TriggerExecution execution, EvtaRel.Duel.Duel duel) : base(trigger)
    {
      var timing = trigger.TriggerTiming;
      // Every Phalanx message and merge uses an absolute offset from the timing table, measured
      // from zero rather than from the running duration.
      float sinceTime = 0;

      // The first pass shows the effect on the center target alone; the wider target list is used
      // only in the second pass.
      messages.Add(sinceTime, new PhalanxVirusTriggerMessage
      {
        Trigger = trigger,
        Targets = new List<Slot>() { centerTarget },
      });

      // QueryShot turns the first SetCharacterHp execution into a shot; when Query returns false,
      // nothing is merged for the first hit.
      var hitFirst = new PresentationShotFactoryBase.QueryShot(firstSetHpExecution, duel);
      if (hitFirst.Query())
      {
        Merge(hitFirst.Shot, timing["FirstHitStartTime"]);
      }

      // The removal is queued at FirstDeadStartTime only when the center character died, and it
      // takes its card ID from the first execution.
      if (isCenterDead)
      {
        messages.Add(timing["FirstDeadStartTime"], new RemoveCharacterMessage { CardID = firstSetHpExecution.CardId, SlotEnum = centerTarget.SlotEnum });
      }

      // With no further executions, the second wave is skipped and the shot ends at
      // FirstDeadStartTime; otherwise it runs until SecondDeadStartTime.
      if (execution.Executions.Count > 0)
      {
        messages.Add(timing["SecondHitStartTime"], new PhalanxVirusTriggerMessage
        {
          Trigger = trigger,
          Targets = targets,
        });

        // Every execution that yields a shot is merged at the same SecondHitStartTime, so their
        // hits play together.
        foreach (var result in execution.Executions)
        {
          var hit = new PresentationShotFactoryBase.QueryShot(result, duel);
          if (hit.Query())
          {
            Merge(hit.Shot, timing["SecondHitStartTime"]);
          }
        }

        duration += timing["SecondDeadStartTime"];
      }
      else
      {
        duration += timing["FirstDeadStartTime"];
      }
    }
  }

  public class GuideToTheAfterlifeTriggerShot : TriggerShotBase
  {
    public GuideToTheAfterlifeTriggerShot(TriggerPresentationData trigger, List<Slot> targets) : base(trigger)
    {
      var timing = trigger.TriggerTiming;

      messages.Add(duration, new GuideToTheAfterlifeTriggerMessage
      {
        Trigger = trigger,
        Targets = targets,
      });

      // The length stops at DeathStartTime, and no start effect is queued for this card.
      duration += timing["DeathStartTime"];
    }
  }

  public class StormSummoningTriggerShot : TriggerShotBase
  {
    public StormSummoningTriggerShot(TriggerPresentationData trigger, List<Slot> targets) : base(trigger)
    {
      messages.Add(duration, new StormSummoningTriggerMessage
      {
        Targets = targets,
        Trigger = trigger,
      });

      duration += trigger.Duration;
    }
  }

  public class SonicScreamTriggerShot : TriggerShotBase
  {
    public SonicScreamTriggerShot(Slot from, List<Slot> targets, TriggerPresentationData trigger) : base(trigger)
    {
      // The start effect carries no source slot, although the message after it does.
      messages.Add(duration, new TriggerStartEffect
      {
        HitBlinkList = targets,
        Trigger = trigger,
      });

      messages.Add(duration, new SonicScreamMessage
      {
        From = from,
        Targets = targets,
        Trigger = trigger,
      });

      duration += trigger.Duration;
    }
  }

  public class HydrasElectromagneticExplosiveTriggerShot : TriggerShotBase
  {
    public HydrasElectromagneticExplosiveTriggerShot(TriggerPresentationData trigger, List<Slot> targets) : base(trigger)
    {
      messages.Add(duration, new TriggerStartEffect
      {
        HitBlinkList = targets,
        Trigger = trigger,
      });

      messages.Add(duration, new HydrasElectromagneticExplosiveTriggerMessage
      {
        Trigger = trigger,
        Targets = targets,
      });

      duration += trigger.Duration;
    }
  }

  public class ChainLightningTriggerShot : TriggerShotBase
  {
    public ChainLightningTriggerShot(TriggerPresentationData trigger, List<Slot> targets) : base(trigger)
    {
      var timing = trigger.TriggerTiming;

      messages.Add(duration, new TriggerStartEffect
      {
        HitBlinkList = targets,
        Trigger = trigger,
      });

      messages.Add(duration, new ChainLightningTriggerMessage
      {
        Trigger = trigger,
        Targets = targets,
      });

      // The length grows with each target: for EffectStartTime 0.5, EachTargetDelay 0.2, EndDelay
      // 0.3 and three targets, it is 0.5 + 0.6 + 0.3 = 1.4.
      duration += timing["EffectStartTime"] + timing["EachTargetDelay"] * targets.Count + timing["EndDelay"];
    }
  }

  public class LightningStormTriggerShot : TriggerShotBase
  {
    public LightningStormTriggerShot(TriggerPresentationData trigger, List<Slot> targets, Dictionary<int, List<Slot>> sortedTargets) : base(trigger)
    {
      messages.Add(duration, new TriggerStartEffect
      {
        HitBlinkList = targets,
        Trigger = trigger,
      });

      // The caller's grouping of targets by integer key is passed on unchanged; this shot does not
      // use it itself.
      messages.Add(duration, new LightningStormTriggerMessage
      {
        Trigger = trigger,
        Targets = targets,
        SortedTargets = sortedTargets,
      });

      duration += trigger.Duration;
    }
  }

  public class FalconTriggerShot : TriggerShotBase
  {
    public FalconTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
    {
      var timing = trigger.TriggerTiming;

      messages.Add(duration, new TriggerStartEffect
      {
        From = from,
        HitBlinkList = targets,
        Trigger = trigger,
      });

      messages.Add(duration, new FalconTriggerMessage
      {
        From = from,
        Trigger = trigger,
        Targets = targets,
      });

      // The length adds the rising phase, the falling phase and the disappear time, each read from
      // the timing table, plus a 0.1 tail.
      duration += timing["UpStartTime"] + timing["UpDuration"] + timing["UpHoldDuration"];
      duration += timing["UpStartTime"] + timing["DownDuration"] + timing["DownHoldDuration"];
      duration += timing["DisappearDuration"];
      duration += 0.1f;
    }
  }

  public class WaspTriggerShot : TriggerShotBase
  {
    public WaspTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
    {
      messages.Add(duration, new TriggerStartEffect
      {
        From = from,
        HitBlinkList = targets,
        Trigger = trigger,
      });

      messages.Add(duration, new WaspTriggerMessage
      {
        From =       from,
        Trigger =    trigger,
        Targets =    targets,
      });

      duration += trigger.Duration;
    }
  }

  public class MoonDragonTriggerShot : TriggerShotBase
  {
    public MoonDragonTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
    {
      var timing = trigger.TriggerTiming;

      messages.Add(duration, new TriggerStartEffect
      {
        From = from,
        HitBlinkList = targets,
        Trigger = trigger,
      });

      messages.Add(duration, new MoonDragonTriggerMessage
      {
        From =        from,
        Trigger =     trigger,
        Targets =     targets,
      });

      duration += timing["FloatingDuration"] + timing["FloatingHoldDelay"] + timing["ReturnDuration"];

      // This part scales with the target count: EffectStartTime plus one EachTargetDelay per
      // target, added after the floating and return phases.
      duration += timing["EffectStartTime"] + targets.Count * timing["EachTargetDelay"];
    }
  }
}
