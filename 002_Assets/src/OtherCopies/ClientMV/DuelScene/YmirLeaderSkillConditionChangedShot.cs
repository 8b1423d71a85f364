/*
 * Adds a message with trigger, target slots and condition ID at the current duration, then extends
 * the shot by the trigger's Duration.
 */
using System.Collections.Generic;
using DG.Tweening;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Effect;
using Melvezo;

namespace ClientMV.DuelScene
{
    class YmirLeaderSkillConditionChangedShot : TriggerShotBase
    {
        public YmirLeaderSkillConditionChangedShot(TriggerPresentationData trigger, List<Slot> targets, int conditionID)
            : base(trigger)
        {
            messages.Add(duration, new YmirLeaderSkillMessage { Trigger = trigger, Targets = targets, ConditionID = conditionID });
            duration += trigger.Duration;
        }
    }
}
