/*
 * Plays the start effect and message on the target slot. It places every removal and matched
 * execution at one shared start time, and ends the shot at RecruitStartTime.
 */
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class ThunderGodsDescentTriggerShot : TriggerShotBase
    {
        public ThunderGodsDescentTriggerShot(TriggerPresentationData trigger, Slot targetSlot, TriggerExecution removeTE, Duel duel)
        : base(trigger)
        {
            var timing = trigger.TriggerTiming;

            //시작(타겟에 대한 빨간 테두리 블링크 시작)
            messages.Add(duration, new TriggerStartEffect { From = targetSlot, Trigger = trigger });

            //메시지 : 대상 상태 갱신, 대상 리크루터에 대한 버스트
            messages.Add(duration, new ThunderGodsDescentTriggerMessage { From = targetSlot, Trigger = trigger });

            float recruitStartTime = timing["RecruitStartTime"];
            // Removals begin at whichever comes first, the end of the disappear or the recruit. A
            // RecruitStartTime of 2.0 and a disappear of 1.2 plus 0.5 give 1.7.
            float removeStartTime = Mathf.Min(recruitStartTime, timing["DisappearStartTime"] + timing["DisappearDuration"]);

            //리크루트
            foreach (var exec in removeTE.Executions)
            {
                var removeExec = exec as RemoveCharacter;
                if (removeExec != null)
                {
                    Merge(new RemoveCharacterShot(removeExec.CardId, removeExec.SlotEnum, false), removeStartTime);
                    continue;
                }

                var shotFactory = new PresentationShotFactoryBase.QueryShot(exec, duel);
                if (shotFactory.Query())
                {
                    // These times come straight from the timing table and their ends are ignored,
                    // so none of them extends the shot.
                    Merge(shotFactory.Shot, removeStartTime);
                }
            }
            removeTE.Executions.Clear();

            duration += recruitStartTime;
        }
    }
}
