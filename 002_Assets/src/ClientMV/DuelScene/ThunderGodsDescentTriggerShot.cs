/*
 * Shows the descent trigger on a single slot. It removes characters and plays the other queried
 * executions before the recruit begins, and ends the shot at the recruit start time. The recruit
 * shot class has no content of its own and passes null as its trigger.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class ThunderGodsDescentTriggerMessage : TriggerPresentationMessageBase
    {
    }

    public class ThunderGodsDescentTriggerShot : TriggerShotBase
    {
        public ThunderGodsDescentTriggerShot(
            TriggerPresentationData trigger,
            Slot targetSlot, global::EvtaRel.Duel.Execution.TriggerExecution removeTE, global::EvtaRel.Duel.Duel duel) : base(trigger)
        {
            var timing = trigger.TriggerTiming;

            messages.Add(duration, new TriggerStartEffect()
            {
                From = targetSlot,
                Trigger = trigger,
            });

            messages.Add(duration, new ThunderGodsDescentTriggerMessage()
            {
                From = targetSlot,
                Trigger = trigger,
            });

            float recruitStartTime = timing["RecruitStartTime"];
            // Removals finish no later than the recruit start: with RecruitStartTime 1.2 and the
            // disappear ending at 0.8+0.6=1.4, they are merged at 1.2.
            float beforeDelete = Mathf.Min(recruitStartTime, timing["DisappearStartTime"] + timing["DisappearDuration"]);
            foreach(var triggerExecution in removeTE.Executions)
            {
                var rcs = triggerExecution as global::EvtaRel.Duel.Execution.RemoveCharacter;
                if(rcs != null)
                {
                    Merge(new RemoveCharacterShot(rcs.CardId, rcs.SlotEnum), beforeDelete);
                    continue;
                }
                // Other executions are queried for a shot, and any with no shot are dropped.
                var shot = new PresentationShotFactoryBase.QueryShot(triggerExecution, duel);
                if (shot.Query())
                {
                    Merge(shot.Shot, beforeDelete);
                }
            }
            // Emptying the list leaves the caller's execution with nothing more to present.
            removeTE.Executions.Clear();

            duration += recruitStartTime;
        }
    }

    public class ThunderGodsDescentRecruitTriggerShot : TriggerShotBase
    {
        public ThunderGodsDescentRecruitTriggerShot() : base(null)
        {

        }
    }
}
