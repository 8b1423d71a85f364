/*
 * Queues a hit blink on the source and target slots, plus a custom gray trigger message for the
 * same slots, both at the current duration, then lengthens the shot by trigger.Duration.
 */
using System.Collections.Generic;
using ClientMV.Presentation;
using ClientMV.Data;
using System.Linq;
using EvtaRel.Data;

namespace ClientMV.DuelScene
{
    public class BlackWidowGrayDamageTarget : TriggerShotBase
    {
        public BlackWidowGrayDamageTarget(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            //ターゲットを赤色に点滅
            TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Hit);

            //演出再生
            TriggerMessage.CreateCustomMessage<BlackWidowGrayTriggerMessage>(messages,
                                                                             duration,
                                                                             trigger,
                                                                             from,
                                                                             targets);

            // The blink and the custom message share one start time, so the effect plays alongside
            // the blink rather than after it.
            duration += trigger.Duration;
        }
    }
}
