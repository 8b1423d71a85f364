/*
 * Queues a start effect, then after a fixed 0.6 a beam message that also carries the local player
 * number. The shot is sized by BeamStartTime plus one EachTargetDelay per target.
 */
using System.Collections.Generic;
using Melvezo;
using DG.Tweening;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Generic;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// TriggerEffect의 TriggerActionMessage 목록으로 연출되는 구조입니다.
    /// </summary>
    public class YellowjacketTriggerShot : TriggerShotBase
    {
        public YellowjacketTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, PlayerNo myPlayerNo)
            : base(trigger)
        {
            var timings = Trigger.TriggerTiming;
            this.messages.Add(this.duration, new TriggerStartEffect { From = from, Trigger = Trigger, HitBlinkList = targets });
            // This 0.6 gap is fixed in code, not read from the timing table.
            this.duration += 0.6f;

            this.messages.Add(this.duration, new BeamToCharacterMessage { From = from, Trigger = Trigger, Targets = targets, MyPlayerNo = myPlayerNo });
            this.duration += timings["BeamStartTime"];
            // Example: 3 targets at 0.2 each, plus 0.1, add 0.7.
            this.duration += targets.Count * timings["EachTargetDelay"] + 0.1f;
        }
    }
}
