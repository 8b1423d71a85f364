/*
 * Queues a target blink with no source slot, a side cut-in for the named character at
 * CutInStartTime, and a JointAerialStrikeTriggerMessage carrying the targets and trigger at
 * FireStartTime.
 */
using System.Collections.Generic;
using ClientMV.Presentation;
using ClientMV.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using EvtaRel.Data;

namespace ClientMV.DuelScene
{
    public class JointAerialStrikeTriggerShot : TriggerShotBase
    {
        public JointAerialStrikeTriggerShot(TriggerPresentationData trigger, List<Slot> targets, bool isMyPresentation, bool isFirst, string characterName) : base(trigger)
        {
            // isFirst and isMyPresentation are used only by the cut-in; the blink and the fire
            // message do not use them.
            TriggerMessage.PlayBlink(messages, duration, trigger, null, targets, TargetBlinkType.Hit);

            //カットイン
            TriggerMessage.PlaySideCutIn(messages, Timing["CutInStartTime"], characterName, isFirst, isMyPresentation);

            //兵器発射
            messages.Add(Timing["FireStartTime"], new JointAerialStrikeTriggerMessage(){Targets = targets, Trigger = trigger});

            duration += trigger.Duration;
        }
    }
}
