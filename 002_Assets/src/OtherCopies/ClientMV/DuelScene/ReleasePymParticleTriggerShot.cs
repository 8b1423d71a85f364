/*
 * Blinks the center and targets, plays a Debuff on the center and merges its HP change at
 * DebuffStartTime. It then schedules an AntManTriggerMessage that uses the StatureScaleUp
 * presentation data rather than this trigger's data.
 */
using System.Collections.Generic;
using ClientMV.AssetBundle;
using ClientMV.Data;
using static ClientMV.Data.DB;
using ClientMV.Domain;
using ClientMV.Presentation;
using UnityEngine;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using IxmeZa;

namespace ClientMV.DuelScene
{
    public class ReleasePymParticleTriggerShot : TriggerShotBase
    {
        public ReleasePymParticleTriggerShot(TriggerPresentationData trigger, Slot center, List<Slot> targets, SetCharacterHp centerSetHp, Duel duel) : base (trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, center, targets);

            var debuffStartTime = Timing["DebuffStartTime"];
            TriggerMessage.PlayPrefab(messages, debuffStartTime, center, Prefab["Debuff"]);
            Merge(centerSetHp, duel, debuffStartTime);

            // The cursor moves to the size-up point before the message is added. With duration 0,
            // SizeUpStartTime 1.0 and Duration 2.0, the message fires at 1.0 and the shot ends at
            // 3.0.
            duration += trigger.TriggerTiming["SizeUpStartTime"];

            var statureScaleUpData = CardDataRepository.GetTriggerPresentationData("StatureScaleUp");
            messages.Add(duration, new AntManTriggerMessage()
            {
                From = center,
                Targets = targets,
                Trigger = statureScaleUpData,
            });

            duration += trigger.Duration;
        }
    }
}
