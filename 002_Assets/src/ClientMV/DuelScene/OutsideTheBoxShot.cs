/*
 * Presents a trigger in two shot types, and each one locks input first. The first shows the
 * trigger with a battle-log text built from the source name and an empty target list. The card
 * variant shows a card, then merges every execution of the trigger one after another once the
 * trigger's duration has passed, empties that list, and unlocks input when they finish.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Duel;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class OutsideTheBoxTriggerMessage : PresentationMessageBase
    {
        public TriggerPresentationData Trigger;
        public bool IsOpponent;
        public string MsgText;
    }

    public class OutsideTheBoxTriggerShot : TriggerShotBase
    {
        public OutsideTheBoxTriggerShot(
            TriggerPresentationData trigger, string sourceName, bool isOpponent) : base(trigger)
        {
            messages.Add(duration, new InputLock() { Value = true });
            messages.Add(duration, new OutsideTheBoxTriggerMessage()
            {
                Trigger = trigger,
                IsOpponent = isOpponent,
                MsgText = BattleLogFactory.Trigger(sourceName, new List<TargetInfo>()),
            });
            duration += trigger.Duration;
        }
    }

    public class OutsideTheBoxTriggerCardMessage : PresentationMessageBase
    {
        public TriggerPresentationData Trigger;
        public int CardID;
        public bool IsMyPresentation;
    }
    public class OutsideTheBoxTriggerCardShot : TriggerShotBase
    {
        public OutsideTheBoxTriggerCardShot(
            TriggerPresentationData trigger, int cardID, global::EvtaRel.Duel.Execution.TriggerExecution exec,
             global::EvtaRel.Duel.Duel duel, bool isMyPresentation) : base(trigger)
        {
            messages.Add(duration, new InputLock() { Value = true });
            messages.Add(duration, new OutsideTheBoxTriggerCardMessage()
            {
                Trigger = trigger,
                CardID = cardID,
                IsMyPresentation = isMyPresentation,
            });

            duration += trigger.Duration;
            // Each merge returns the time the next execution starts from, so they run in sequence;
            // with no executions, the unlock lands right at the trigger's end.
            foreach (var execution in exec.Executions)
                duration = Merge(execution, duel, duration);
            // Emptying the list leaves the caller's execution with nothing more to present.
            exec.Executions.Clear();

            messages.Add(duration, new InputLock() { Value = false });
        }
    }
}
