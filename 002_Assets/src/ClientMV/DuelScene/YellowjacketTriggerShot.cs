/*
 * Schedules a beam attack. A start effect comes first, then after a fixed 0.6 the beam message
 * with the caller's player number. The tail adds BeamStartTime plus one EachTargetDelay per
 * target.
 */
using System.Collections.Generic;
using UnityEngine;
using ClientMV.Presentation;
using EvtaRel;
using ClientMV.Data;

namespace ClientMV.DuelScene
{
    public class BeamToCharacterMessage : TriggerPresentationMessageBase
    {
        public PlayerNo MyPlayerNo;
    }

    public class YellowjacketTriggerShot : TriggerShotBase
    {
        public YellowjacketTriggerShot(
            TriggerPresentationData trigger,
            Slot from,
            List<Slot> targets,
            PlayerNo myPlayerNo) : base(trigger)
        {
            //各タイミングを格納
            var timing = trigger.TriggerTiming;
            
            //エフェクト開始
            messages.Add(duration, new TriggerStartEffect
            {
                From = from, // Slot型
                Trigger = trigger, // TriggerPresentationData型
                HitBlinkList = targets // Slotのリスト
            });

            // This is a fixed gap, not read from the timing table.
            duration += 0.6f;
            
            messages.Add(duration,new BeamToCharacterMessage
            {
                From = from, // Slot型
                Trigger = trigger, // TriggerPresentationData型
                Targets = targets, // Slotのリスト
                MyPlayerNo = myPlayerNo
            });
            
            // Example: BeamStartTime 0.5, EachTargetDelay 0.1 and three targets add 0.9, so the
            // shot lasts 1.5 in total.
            duration += timing["BeamStartTime"] + targets.Count * timing["EachTargetDelay"] + 0.1f;
        }
    }
}
