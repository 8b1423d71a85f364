/*
 * Presents a trigger centered on one slot. The center and targets blink, and a debuff plays on the
 * center while its HP change is merged at the same moment. A size-up presentation built from
 * separate trigger data follows.
 */
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using System.Collections.Generic;
using UnityEngine;
using ClientMV.Data;
using ClientMV.AssetBundle;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    using static ClientMV.Data.DB;
    public class ReleasePymParticleTriggerShot : TriggerShotBase
    {
        public ReleasePymParticleTriggerShot(TriggerPresentationData trigger, Slot center, List<Slot> targets, SetCharacterHp centerSetHp, Duel duel) :
            base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, center, targets, TargetBlinkType.Hit);

            var middle = Timing["DebuffStartTime"];

            TriggerMessage.PlayPrefab(messages, middle, center, Prefab["Debuff"]);
            Merge(centerSetHp, duel, middle);

            //Character의 HP 값이 연출 완료 후 업데이트 되므로 SizeUp 연출을 그 완료 시점에 맞춰서 재생
            duration += trigger.TriggerTiming["SizeUpStartTime"];

            // The size-up message uses the StatureScaleUp trigger data instead of this trigger,
            // but keeps this shot's slots.
            var sizeUpData = CardDataRepository.GetTriggerPresentationData("StatureScaleUp");

            messages.Add
            (
                duration,
                new AntManTriggerMessage
                {
                    From = center,
                    Targets = targets,
                    Trigger = sizeUpData
                }
            );
            
            // The shot ends trigger.Duration after the size-up point. With SizeUpStartTime 1.2 and
            // Duration 2.0, it spans 3.2 past its start.
            duration += trigger.Duration;
        }
    }
}
