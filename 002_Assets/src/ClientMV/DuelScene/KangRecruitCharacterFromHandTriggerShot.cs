/*
 * Schedules putting a card onto the board. Input is locked first and the source blinks. Two start
 * prefabs share the Pivot position. The card message fires at RecruitStartTime. The lock is
 * released only after the trigger's full length, so input stays blocked through the whole shot.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using DG.Tweening;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class KangRecruitCharacterFromHandTriggerShot : TriggerShotBase
    {
        public KangRecruitCharacterFromHandTriggerShot(
            TriggerPresentationData trigger,
            Slot from,
            int cardID,
            bool isMyPresentation) : base(trigger)
        {
            //最初に、ロックをかける
            messages.Add(duration, new InputLock { Value = true });
            
            //対象の点滅
            TriggerMessage.PlayBlink(messages, duration, trigger, from, null, TargetBlinkType.Hit);

            // Start1 and Start2 begin at the same EffectStartTime and the same pivot, so they play
            // layered on top of each other.
            TriggerMessage.PlayPrefabAt(messages, Timing["EffectStartTime"], from, Prefab["Start1"], Prefab["Pivot"]);

            TriggerMessage.PlayPrefabAt(messages, Timing["EffectStartTime"], from, Prefab["Start2"], Prefab["Pivot"]);

            //カードを盤面に配置する
            messages.Add(Timing["RecruitStartTime"], new OutsideTheBoxTriggerCardMessage
            {
                Trigger = trigger,
                CardID = cardID,
                IsMyPresentation = isMyPresentation
            });
            
            //余韻
            duration += trigger.Duration;

            //ロック解除
            messages.Add(duration, new InputLock { Value = false });
        }
    }
}
