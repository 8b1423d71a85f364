/*
 * Schedules a shield-swing trigger. A start effect hit-blinks every target at the current offset.
 * After MoveStartTime the swing message follows with the same targets. The total length then grows
 * by one swing time per target plus a return.
 */
using System.Collections.Generic;
using System.Linq;
using ClientMV.Data;
using ClientMV.Presentation;
using ClientMV.Sound;
using EvtaRel.Data;
using DG.Tweening;
using IxmeZa;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// This constructor fills only the base fields From, Trigger and Targets of this message.
    /// </summary>
    public class CaptainAmericaTriggerMessage : TriggerPresentationMessageBase
    {
        public float EachTargetDuration; //それぞれのターゲットの振り回し時間
        public Ease ShieldEase; //盾の動き
    }

    public class CaptainAmericaShot : TriggerShotBase
    {
        public CaptainAmericaShot(
            TriggerPresentationData trigger,
            Slot from,
            List<Slot> targets) : base(trigger)
        {
            var timing = trigger.TriggerTiming;

            //始めに、Targetsをランダムでシャッフルしておく
            targets.Shuffle();

            // Both messages receive the same list object, so the blink list and the swing see the
            // same shuffled order.
            messages.Add(duration, new TriggerStartEffect
            {
                From = from, // Slot型
                Trigger = trigger, // TriggerPresentationData型
                HitBlinkList = targets
            });

            duration += timing["MoveStartTime"];
            
            messages.Add(duration, new CaptainAmericaTriggerMessage
            {
                From = from, // Slot型
                Trigger = trigger, // TriggerPresentationData型
                Targets = targets // Slotのリスト
            });

            // Example: MoveStartTime 0.5, EachTargetDuration 0.4, three targets and
            // ReturnToCapDuration 0.3 give 0.5 + 1.2 + 0.3 = 2.0. With no targets only the move
            // and return times remain.
            duration += timing["EachTargetDuration"] * targets.Count;

            duration += timing["ReturnToCapDuration"];
        }
    }
}
