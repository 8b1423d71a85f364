/*
 * Schedules a discard message, then merges the discard execution after the card effect time. The
 * blink and the two buff prefabs on the targets are placed after the time that merge returns.
 */
using System.Collections.Generic;
using ClientMV.AssetBundle;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
    public class BlackWidowsEspionageTriggerShot : TriggerShotBase
    {
        public BlackWidowsEspionageTriggerShot(TriggerPresentationData trigger, List<Slot> targets, List<int> cardIDList,
                                               Vector2? releasedPoint, Duel duel, IExecution discardCard) : base(trigger)
        {
            messages.Add(duration, new BlackWidowsEspionageDiscardTriggerMessage()
            {
                Trigger = trigger,
                CardIDList = cardIDList,
                ActionCardReleasedPoint = releasedPoint
            });

            // Merge gets the cursor after the card effect, and its result becomes the new cursor.
            // For example, duration 0 and CardEffectDuration 0.8 merge at 0.8.
            duration += trigger.TryGetTriggerTiming("CardEffectDuration");
            duration = Merge(discardCard, duel, duration);

            // The blink and buffs start from the merged time, with the buffs offset by
            // BuffStartTime. For example, a merge result of 1.5 plus 0.2 puts both buff prefabs at
            // 1.7.
            TriggerMessage.PlayBlink(messages, duration, trigger, null, targets, TargetBlinkType.Effect);
            TriggerMessage.PlayPrefab(messages, duration + Timing["BuffStartTime"], targets, Prefab["Buff1"]);
            TriggerMessage.PlayPrefab(messages, duration + Timing["BuffStartTime"], targets, Prefab["Buff2"]);

            duration += trigger.Duration;
        }
    }
}
