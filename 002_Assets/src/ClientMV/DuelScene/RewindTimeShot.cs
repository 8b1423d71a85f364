/*
 * Shows the rewind trigger with white blinks on the targets. Starting at the remove start time, it
 * then replays each execution of the trigger in order. Removals are merged at the current time
 * without moving it. Recruits are rebuilt with the default appear presentation and do advance the
 * time. Any other execution is merged through the general path. The executions are cleared
 * afterwards.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    using static ClientMV.Data.DB;
    public class RewindTimeTriggerMessage : TriggerPresentationMessageBase
    {
        
    }

    public class RewindTimeTriggerShot : TriggerShotBase
    {
        public RewindTimeTriggerShot(
            TriggerPresentationData trigger,
            List<Slot> targets, global::EvtaRel.Duel.Execution.TriggerExecution execution,
            global::EvtaRel.Duel.Duel duel) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect()
            {
                WhiteBlinkList = targets,
                Trigger = trigger,
            });

            messages.Add(duration, new RewindTimeTriggerMessage()
            {
                Targets = targets,
                Trigger = trigger,
            });

            duration += trigger.TriggerTiming["RemoveStartTime"];

            foreach(var e in execution.Executions)
            {
                var removeChar = e as global::EvtaRel.Duel.Execution.RemoveCharacter;
                if (removeChar != null)
                {
                    // Removals do not advance duration, so several removals in a row play at the
                    // same time.
                    Merge(new RemoveCharacterShot(removeChar.CardId, removeChar.SlotEnum), duration);
                    continue;
                }

                var recruitChar = e as global::EvtaRel.Duel.Execution.RecruitCharacterScript;
                if (recruitChar != null)
                {
                    var cd = duel.FindCardDesc(recruitChar.CardId);
                    // The Default card data supplies the appear animation, and its duration, for
                    // every recruit here.
                    var appear = CardDataRepository.GetCardPresentationData("Default").Common.Appear;
                    var rc = new RecruitCharacterScriptTriggerShot(duel, recruitChar.SlotEnum, cd, appear, true, appear.Duration);
                    duration = Merge(rc, duration);
                    continue;
                }

                duration = Merge(e, duel, duration);
            }

            // Emptying the list leaves the caller's execution with nothing more to present.
            execution.Executions.Clear();
        }
    }
}
