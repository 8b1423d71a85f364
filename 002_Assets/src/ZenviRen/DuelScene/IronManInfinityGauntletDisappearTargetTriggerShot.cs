/*
 * Makes the targets disappear, then plays the trigger's follow-up executions. After the blink and
 * a pre-disappear effect, one message runs the disappearance. The duration grows by a start time,
 * a per-target delay and the disappear length, and only then are the executions merged in.
 */
using System.Collections.Generic;
using ZenviRen.Data.DB;
using ZenviRen.Data;
using ZenviRen.Presentation;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Melvezo;

namespace ZenviRen.DuelScene
{
    public class IronManInfinityGauntletDisappearTargetTriggerShot : TriggerShotBase
    {
		public IronManInfinityGauntletDisappearTargetTriggerShot(TriggerPresentationData trigger, List<Slot> targets, TriggerExecution exec, Duel duel) : base(trigger)
        {
            TriggerMessage.PlayBlink(this.messages, this.duration, trigger, null, targets, TargetBlinkType.Hit, false);
            TriggerMessage.PlayPrefab(this.messages, this.Timing["BeforeDisappearTime"], targets, this.Prefab["BeforeDisappearEffect"], null);
            this.messages.Add(this.duration, new IronManInfinityGauntletDisappearMsg
            {
                Trigger = trigger,
                Targets = targets
            });
            this.duration += this.Timing["DisappearStartTime"];
            // For example, three targets with DisappearEachDelay 0.2 add 0.6.
            this.duration += this.Timing["DisappearEachDelay"] * (float)targets.Count;
            this.duration += this.Timing["DisappearDuration"];
            foreach (IExecution execution in exec.Executions)
            {
                var removeCharacter = execution as RemoveCharacter;
                if (removeCharacter != null)
                {
                    // Each RemoveCharacter becomes a RemoveCharacterShot merged at the current
                    // duration. Its return value is not assigned, so it does not push later
                    // executions back.
                    this.Merge(new RemoveCharacterShot(removeCharacter.CardId, removeCharacter.SlotEnum, false), this.duration);
                }
                else
                {
                    // Other executions are merged through the duel, and the returned time becomes
                    // the new duration, so each one starts after the previous one.
                    this.duration = this.Merge(execution, duel, this.duration);
                }
            }
            // Empties the caller's execution list once all entries have been merged here.
            exec.Executions.Clear();
        }
    }
}
