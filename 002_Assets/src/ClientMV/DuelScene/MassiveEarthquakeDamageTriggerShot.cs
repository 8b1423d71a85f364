/*
 * Blinks the target slots with no source slot. It sends the earthquake damage message for them at
 * "EffectStartTime" and ends trigger.Duration later.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using System.Collections.Generic;
using UnityEngine;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// 巨大地震 ダメージトリガーショット
    /// </summary>
    public class MassiveEarthquakeDamageTriggerShot : TriggerShotBase
    {
        public MassiveEarthquakeDamageTriggerShot(TriggerPresentationData trigger, List<Slot> targets)
            : base(trigger)
        {
            //ダメージ表記のみ他トリガー内で送られてくるため単体で指定しない
            TriggerMessage.PlayBlink(messages, duration, trigger, null, targets, TargetBlinkType.Hit);

            // Passes a null source because the effect belongs to the whole board rather than a
            // slot.
            TriggerMessage.CreateCustomMessage<MassiveEarthquakeDamageTriggerMessage>(messages, Timing["EffectStartTime"], trigger, null, targets);

            //可変尺
            duration += trigger.Duration;
        }
    }
}
