/*
 * Builds the presentation for a scale-up end-game trigger. It queues a hit blink on the source
 * slot, then one timeline message for the card at EffectStartTime: a register message when isStart
 * is true, a play message otherwise.
 */
using ClientMV.Presentation;
using ClientMV.Data;
using Melvezo;
using EvtaRel.Data;

namespace ClientMV.DuelScene
{
    public class AntManEndGameScaleUpTriggerShot : TriggerShotBase
    {
        public AntManEndGameScaleUpTriggerShot(TriggerPresentationData trigger, Slot from, int cardID, bool isStart) : base(trigger)
        {
            //ターゲット設定
            TriggerMessage.PlayBlink(messages, duration, trigger, from, null, TargetBlinkType.Hit);

            //エフェクト再生
            //スキャン演出到着後開始
            if(isStart)
            {
                // The register message carries the trigger and source slot along with the card ID;
                // the play message in the other branch carries only the card ID.
                messages.Add(Timing["EffectStartTime"], new AntManEndGameRegisterTimelineMessage()
                {
                    CardID = cardID,
                    Trigger = trigger,
                    From = from,
                });
            }
            else
            {
                //スキャン演出到着後開始
                messages.Add(Timing["EffectStartTime"], new AntManEndGamePlayTimelineMessage()
                {
                    CardID = cardID,
                });
            }

            // The shot's length comes from trigger.Duration alone, and EffectStartTime is not
            // added to it.
            duration += trigger.Duration;
        }
    }
}
