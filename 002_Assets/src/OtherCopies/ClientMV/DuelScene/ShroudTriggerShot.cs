/*
 * Two shots that show a card effect and then remove characters at the end of it. Each removal
 * becomes its own RemoveCharacterShot merged at the end time, so the removals play after the
 * effect rather than at its start.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
  public class ShroudTriggerShot : TriggerShotBase
  {
    public ShroudTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, List<RemoveCharacter> removeCharacters) : base(trigger)
    {
      messages.Add(duration, new TriggerStartEffect
      {
        From = from,
        Trigger = trigger,
        EffectBlinkList = targets,
      });


      messages.Add(duration, new ShroudTriggerMessage
      {
        From = from,
        Targets = targets,
        Trigger = trigger,
      });

      // Removals are placed 0.01 before TotalDuration so they fall inside the shot's length rather
      // than exactly on its end.
      float endTime = Timing["TotalDuration"] - 0.01f;

      foreach (var remove in removeCharacters)
      {
        var removeShot = new RemoveCharacterShot(remove.CardId, remove.SlotEnum, false);
        Merge(removeShot, endTime);
      }

      duration += trigger.TriggerTiming["TotalDuration"];
    }
  }

  public class CloakTriggerShot : TriggerShotBase
  {
    public CloakTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, List<RemoveCharacter> removeCharacters) : base(trigger)
    {
      messages.Add(duration, new TriggerStartEffect
      {
        From = from,
        Trigger = trigger,
        HitBlinkList = targets,
      });

      messages.Add(duration, new CloakTriggerMessage
      {
        From = from,
        Targets = targets,
        Trigger = trigger,
      });


      // The position reset and the removals share TotalDuration, and the shot's length adds 0.1
      // beyond it, so both fall before the end.
      float endTime = Timing["TotalDuration"];
      messages.Add(endTime, new CloakSetCharacterPosition { From = from, Targets = targets });

      foreach (var remove in removeCharacters)
      {
        var removeShot = new RemoveCharacterShot(remove.CardId, remove.SlotEnum, false);
        Merge(removeShot, endTime);
      }

      duration += trigger.TriggerTiming["TotalDuration"] + 0.1f;
    }
  }
}
