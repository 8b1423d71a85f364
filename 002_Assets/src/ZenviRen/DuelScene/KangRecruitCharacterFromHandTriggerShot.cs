/*
 * Wraps a recruit-from-hand presentation in an input lock. Input locks at the start, the source
 * blinks and two start effects play at its pivot. The card appears at RecruitStartTime, and input
 * unlocks once the trigger's duration has passed.
 */
using ZenviRen.Data.DB;
using ZenviRen.Data;
using ZenviRen.Presentation;
using EvtaRel.Duel;
using Melvezo;
using UnityEngine;

namespace ZenviRen.DuelScene
{
    public class KangRecruitCharacterFromHandTriggerShot : TriggerShotBase
    {
        public KangRecruitCharacterFromHandTriggerShot(TriggerPresentationData trigger, Slot from, int cardID, bool isMyPresentation) : base(trigger)
        {
            this.messages.Add(this.duration, new InputLock
            {
                Value = true
            });
            // Null targets mean only the source blinks.
            TriggerMessage.PlayBlink(this.messages, this.duration, trigger, from, null, TargetBlinkType.Hit, false);

            TriggerMessage.PlayPrefabAt(this.messages, base.Timing["EffectStartTime"], from, base.Prefab["Start1"], base.Prefab["Pivot"], null);
            TriggerMessage.PlayPrefabAt(this.messages, base.Timing["EffectStartTime"], from, base.Prefab["Start2"], base.Prefab["Pivot"], null);

            this.messages.Add(base.Timing["RecruitStartTime"], new OutsideTheBoxTriggerCardMessage
            {
                Trigger = trigger,
                CardID = cardID,
                IsMyPresentation = isMyPresentation
            });
            this.duration += trigger.Duration;
            // This comes after the duration is extended, so the unlock lands at the end of the
            // shot. Placed earlier, it would release input at the start.
            this.messages.Add(this.duration, new InputLock
            {
                Value = false
            });
        }
    }
}
