/*
 * Plays a draw-card presentation: a groggy effect only when isKnockOut is true, a hit blink on the
 * source, a Card prefab at the given player's card-stack UI position at LibraryEffectStartTime,
 * and a guide prefab at the source at HandEffectStartTime, placed using the Pivot prefab.
 */
using ClientMV.Presentation;
using ClientMV.Data;
using DG.Tweening;
using EvtaRel;
using EvtaRel.Data;

namespace ClientMV.DuelScene
{
    public class MorganLeFayDrawCardTriggerShot : TriggerShotBase
    {
        public MorganLeFayDrawCardTriggerShot(TriggerPresentationData trigger, Slot from, PlayerNo playerNo, bool isKnockOut) : base(trigger)
        {
            //スタン演出
            if(isKnockOut) TriggerMessage.PlayGroggy(messages, duration, trigger, from);

            //ターゲット設定
            TriggerMessage.PlayBlink(messages, duration, trigger, from, null, TargetBlinkType.Hit);

            //カード生成エフェクト
            TriggerMessage.PlayPrefabUI(messages, 
                                        Timing["LibraryEffectStartTime"], 
                                        Prefab["Card"], 
                                        EffectUIPosition.CardStack, 
                                        playerNo);

            //誘導演出再生
            TriggerMessage.PlayPrefabAt(messages,
                                        Timing["HandEffectStartTime"],
                                        from,
                                        Prefab["Start"],
                                        Prefab["Pivot"]);

            // The groggy effect and the blink both start at the duration the constructor began
            // with, so the knock-out stun overlaps the blink rather than delaying it.
            duration += trigger.Duration;
        }
    }
}
